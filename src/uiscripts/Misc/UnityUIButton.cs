/*
 * Unity MonoBehaviour component exposing the Start and per-frame Update hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnityUIButton : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{
	
	}
}
