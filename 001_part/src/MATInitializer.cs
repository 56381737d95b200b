/*
 * Component with an empty Start and a private static self-reference field.
 */
using UnityEngine;

public class MATInitializer : MonoBehaviour 
{
    private static MATInitializer instance;
	private void Start () 
	{
    }
	
}
