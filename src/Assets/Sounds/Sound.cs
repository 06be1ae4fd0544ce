using UnityEngine;

public class Sound : MonoBehaviour {

	public bool isLooping;

	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
		if(!MonoSingleton<RaceManager>.Instance.gamePaused)
		{
			if(!isLooping && !audio.isPlaying)
			{
				MonoSingleton<SoundManager>.Instance.RemoveSound(gameObject);
			}
		}
	}
}
