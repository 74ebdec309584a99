/*
 * The first escape shows the exit window and a second one quits; checking before opening keeps one
 * press from doing both.
 */
using UnityEngine;

public class ESC_Title : MonoBehaviour 
{
	public GameObject EscWindow;

	void Update()
	{
		if (Input.GetKeyDown ("escape"))
		{
			if (EscWindow.activeSelf)
			{
				Application.Quit ();
			}

			if (!EscWindow.activeSelf) {EscWindow.SetActive (true);}
		}
	}

	public void ExitApp()
	{
        Application.Quit ();
	}
}
