/*
 * Subclass of BaseKart with empty Start and Update methods.
 */
using UnityEngine;

public class AIManager : BaseKart
{

	void Start()
	{
	
	}

	void Update()
	{
	
	}
}
