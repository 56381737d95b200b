/*
 * Creates one level-up effect instance on wake and keeps it inactive. ShowLevelUp reuses that
 * instance each time.
 */
using UnityEngine;
using SmoothMoves;

public class InGameFXHandler : MonoBehaviour {
    public GameObject FXLevelUpPrefab;
    [HideInInspector()]public GameObject FXLevelUp;
	[HideInInspector()]public TurnHandler turnHandler;
    void Awake()
    {
        FXLevelUp = (GameObject)GameObject.Instantiate(FXLevelUpPrefab);
        FXLevelUp.transform.gameObject.SetActive(false);
    }

    public void ShowLevelUp()
    {
        AudioManager.TriggerEvent("Play_StingerNice", ((MonoBehaviour)AudioManager.instance).gameObject);
        // The effect is placed at the hero's x and y with z -20, then activated and its bone
        // animation replayed.
        FXLevelUp.transform.position = new Vector3(GameObject.FindGameObjectWithTag("Hero").transform.position.x, GameObject.FindGameObjectWithTag("Hero").transform.position.y, -20);
        FXLevelUp.transform.gameObject.SetActive(true);
        FXLevelUp.GetComponent<BoneAnimation>().Play();
    }
}
