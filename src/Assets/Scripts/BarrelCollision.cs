/*
 * Makes a pickup barrel. When a kart tagged Player or AI enters its trigger, the barrel hides its
 * mesh and collider and plays its child particle effect. It then asks that kart's control script
 * to start its power-up assignment coroutine, unless the kart already holds a power-up.
 * RebirthBarrel shows the barrel again five seconds later.
 */
using UnityEngine;
using System.Collections;

public class BarrelCollision : MonoBehaviour
{

   PowerUpManager managerScript;
    MeshRenderer mesh;
    BoxCollider box;
    ParticleSystem part;
    string colName;
    KartControl k;
    AIControl a;
    // Use this for initialization
    void Start()
    {
        managerScript = GameObject.Find("PowerUpManager").GetComponent<PowerUpManager>();

        mesh = GetComponent<MeshRenderer>();
        box = GetComponent<BoxCollider>();
        part = transform.GetComponentInChildren<ParticleSystem>();
    }

    void OnTriggerEnter(Collider col)
    {
        colName = col.tag;
        if (colName == "Player" || colName == "AI")
        {
            mesh.enabled = false;
            // The collider is turned off along with the mesh, so no other kart can collect this
            // barrel until RebirthBarrel turns it back on.
            box.enabled = false;
            part.Play();

            if(colName == "Player")
            {
                SoundManager.Instance.PlaySounds(Camera.main.gameObject, "Tomar_Item_Barril", SoundManager.Instance.midVolume, false);

                k = RaceManager.Instance.kartScriptMain;
                if (!k.hasPowerUp)
                {
                    k.StartCoroutine(k.AssignPowerUp());
                }
            }
            

            if (colName == "AI")
            {
              // AI karts are looked up by the colliding object, while the player always maps to
              // RaceManager's main kart script.
              a = RaceManager.Instance.GetAicontrolScript(col.gameObject);

                if (!a.hasPowerUp)
                {
                    a.StartCoroutine(a.AssignPowerUp());
                }
            }
            StartCoroutine(RebirthBarrel());
        }
    }



    IEnumerator RebirthBarrel()
    {
        // WaitForSeconds uses scaled time, so a paused game delays the barrel's return.
        yield return new WaitForSeconds(5);
        mesh.enabled = true;
        box.enabled = true;
    }
}
