/*
 * Shows damage numbers and Miss or Immune text as floating labels near the hero. Callers put a
 * DamageIndicatorData for each hit into dataQueue. Update takes at most one entry out of the queue
 * every 0.2 s, so hits that arrive together appear one after another. SpawnDamageIndicator turns
 * the hit's offset from the hero into a UI position, creates a DamageFloater under this object,
 * and sets its text, size and colours from the hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one hit's world position, amount, damage type and the miss, immune and critical flags for
/// the manager's queue.
/// </summary>
public class DamageIndicatorData
{
    public Vector3 location;
    public int     amount;
    public DamageType damageType;
    public bool    isImmune;
    public bool    isEvading;
    public bool    isCritical;

    public DamageIndicatorData(Vector3 location, int amount, DamageType damageType, bool isImmune = false, bool isEvading = false, bool isCritical = false)
    {
        this.location   = location;
        this.amount     = amount;
        this.damageType = damageType;
        this.isImmune   = isImmune;
        this.isEvading  = isEvading;
        this.isCritical = isCritical;
    }
}

public class DamageIndicatorManager : MonoBehaviour
{
    public GameObject DamageIndicatorPrefab;
    
    private GameObject spawner;
    private Transform  heroTransform;
    private UIRoot     uiRoot;
    public Queue<DamageIndicatorData> dataQueue = new Queue<DamageIndicatorData>();
    private float currentTime;
    private float spawnTime = 0.2f;
    private bool isSpawning;
    private Vector3 baseScale = new Vector3(32, 32, 32);
    private Vector3 criticalScale = new Vector3(48, 48, 48);

	// Use this for initialization
	void Start () 
    {
        heroTransform = GameObject.FindGameObjectWithTag("Hero").transform;
        uiRoot        = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRoot>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Throttle: after a spawn, isSpawning stays set until the timer passes 0.2 s, so three
        // hits queued in one frame show up about 0.2 s apart.
        if (!isSpawning && dataQueue.Count > 0)
        {
            SpawnDamageIndicator(dataQueue.Dequeue());
            isSpawning = true;
        }

        if (isSpawning)
        {
            currentTime += Time.deltaTime;
            if (currentTime > spawnTime)
            {
                isSpawning = false;
                currentTime = 0;
            }
        }
	}

    public void SpawnDamageIndicator(DamageIndicatorData data)
    {
        // UI units per screen pixel. With manualHeight 640 on a 1280-pixel screen this is 0.5, so
        // a hit 100 units right of and 40 above the hero lands at (20, 50) after the -30 and +30
        // offsets.
        float pixelHeight = (float)uiRoot.manualHeight / (float)Screen.height;
        Vector3 screenLocation = new Vector3( ( (data.location.x - heroTransform.position.x) * pixelHeight) - 30f,
                                              ( (data.location.y - heroTransform.position.y) * pixelHeight) + 30f, 
                                              transform.localPosition.z );
        spawner = Instantiate(DamageIndicatorPrefab, screenLocation, Quaternion.identity) as GameObject;
        spawner.transform.parent = transform;
        // Local position is set again after parenting because Instantiate placed the object in
        // world space.
        spawner.transform.localPosition = screenLocation;
        // Init records the float's end point from localPosition, so it has to run after the
        // position is set.
        spawner.SendMessage("Init");
        UILabel label = spawner.GetComponent<DamageFloater>().label;
        // Evading is checked before immune, so a hit with both flags shows Miss. Neither text
        // branch sets the label's scale or uses the amount.
        if (data.isEvading)
        {
            label.text = Localization.instance.Get("damageIndicator_miss"); // "Miss";
            label.color = Color.white;
            label.effectColor = Color.black;
        }
        else if (data.isImmune)
        {
            label.text = Localization.instance.Get("damageIndicator_immune"); // "Immune";
            label.color = Color.white;
            label.effectColor = Color.black;
        }
        else
        {
            // Zero and positive amounts show as they are; a negative amount counts as healing, so
            // -15 shows as "+15".
            if( data.amount >= 0 ){
                label.text = data.amount.ToString();
            }
            else{
                label.text = "+" + data.amount.ToString().Replace("-",string.Empty);
            }
            // A critical hit uses scale 48 instead of 32 and adds "!", so a critical heal of 15
            // reads "+15!".
            if (data.isCritical)
            {
                Debug.Log("it's critical!");
                label.transform.localScale = criticalScale;
                label.text += "!";
            }
            else
            {
                label.transform.localScale = baseScale;
            }
            // Blunt and Fall share one style. Sharp uses the same red with a white outline, and
            // Electric and Cold share one blue, differing only in outline. Any other type keeps
            // the prefab's colours.
            switch (data.damageType)
            {
                case DamageType.None:
                    label.color       = Color.white;
                    label.effectColor = Color.black;
                    break;
                case DamageType.Blunt:
                case DamageType.Fall:
                    label.color       = new Color32(255,84,84,255);
                    label.effectColor = Color.black;
                    break;
                case DamageType.Sharp:
                    label.color       = new Color32(255,84,84,255);
                    label.effectColor = Color.white;
                    break;
                case DamageType.Chemical:
                    label.color       = new Color32(181,255,197,255);
                    label.effectColor = Color.black;
                    break;
                case DamageType.Electric:
                    label.color       = new Color32(143,178,255,255);
                    label.effectColor = Color.black;
                    break;
                case DamageType.Heat:
                    label.color       = new Color32(255,188,112,255);
                    label.effectColor = Color.black;
                    break;
                case DamageType.Blight:
                    label.color       = new Color32(209,135,255,255);
                    label.effectColor = Color.black;
                    break;
                case DamageType.Cold:
                    label.color       = new Color32(143,178,255,255);
                    label.effectColor = Color.white;
                    break;
                default:
                    break;
            }
        }
    }
}
