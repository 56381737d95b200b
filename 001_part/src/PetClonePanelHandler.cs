using UnityEngine;

/// <summary>
/// The pet cloning vat panel of the hub: its carousel shows the pets, and closing the panel hands
/// the hub back through the scene loader.
/// </summary>
public class PetClonePanelHandler : BaseClonePanelHandler
{
	/// <summary>
	/// Sent once by the scene loader after it makes the pet clone UI; the UI root (the panel's
	/// grandparent) stays hidden until the pet vat is used.
	/// </summary>
	public override void Initialize()
	{
		cloneCarousel.InitializeClones();
		init = true;
		transform.parent.parent.gameObject.SetActive(false);
	}

	private void Start()
	{
		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().MajorUI.Add(transform.parent.parent.gameObject);
	}

	/// <summary>
	/// Refused while the carousel is still moving.
	/// </summary>
	public override void CloseWindow()
	{
		if (cloneCarousel.isMoving)
		{
			return;
		}
		GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("DeactivatePetCloneUI", SendMessageOptions.DontRequireReceiver);
	}
}
