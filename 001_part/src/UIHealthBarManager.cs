/*
 * Exposes one public prefab field and has no behaviour of its own.
 */
using UnityEngine;

public class UIHealthBarManager : MonoBehaviour
{
	public GameObject HealthBarPrefab;
}
