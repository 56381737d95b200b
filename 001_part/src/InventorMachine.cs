using UnityEngine;

/// <summary>
/// The inventor machine on the hub map. Walking up to it sets up the inventor panel ("HUB Inventor
/// Panel") and opens it; while the window is open the panel lights the machine through
/// ActivateMachine and puts it out through DeactivateMachine.
/// </summary>
public class InventorMachine : MonoBehaviour
{
	public GameObject glow;

	void Awake()
	{
		HUBInventorManager.machineGlow = gameObject;
	}

	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag == "Hero")
		{
			GameObject panel = GameObject.Find("HUB Inventor Panel");
			panel.SendMessage("SetupInventor");
			panel.SendMessage("ShowInventorWindow");
			// The hero stays put while the window is open.
			interactor.GetComponent<MovingObject>().ClearPath();
			interactor.GetComponent<MovingObject>().Stop();
		}
	}

	void ActivateMachine()
	{
		glow.SetActive(true);
	}

	void DeactivateMachine()
	{
		glow.SetActive(false);
	}
}
