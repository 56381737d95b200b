/*
 * A parallax backdrop that hangs off a camera. Each layer sits at its starting local position plus
 * a shared x/y adjustment scaled by its own multiplier. While the hero acts, Update turns this
 * object's frame-to-frame movement into velocities that push the static xAdjust and yAdjust within
 * fixed limits. Without a hero path, the mouse's offset from screen centre is used instead, and
 * looping layers scroll by themselves.
 */
using UnityEngine;
using System.Collections.Generic;
public class ParallaxBackground : BasicBackground 
{
    [System.Serializable]
    public class Layer
    {
        public GameObject gObject;
        public float multiplier;
        public float speed= 5f;
        public Vector3 origPos;
        public Vector3 endPos;
        public bool detachFromCamera;
        public bool loop = false;
        public bool readMouseInput;

        /// <summary>
        /// Has three modes, checked in order. A looping layer scrolls regardless of the
        /// adjustments, useLerp eases toward the target, and otherwise the layer jumps straight to
        /// it.
        /// </summary>
        public void UpdatePosition(float xAdjust, float yAdjust, bool useLerp = false, bool heroHasStopped = false)
        {
            var trans = gObject.transform;

            // A zero origPos counts as unset and is filled from the layer's current local
            // position.
            if(origPos == Vector3.zero)
                origPos = gObject.transform.localPosition;

            if(loop)
            {
                // For example, with speed 5, origPos.x 0 and endPos.x -100, the layer reaches the
                // end after 20 seconds and snaps back to origPos.
                trans.localPosition -= new Vector3(Time.deltaTime * speed, 0.0f, 0.0f);

                if(trans.localPosition.x <= endPos.x)
                {
                    trans.localPosition = origPos;
                }
            }
            else if(useLerp)
            {
                // Time.deltaTime * 3 closes a share of the remaining gap each frame, about 5% at
                // 60 frames per second.
                if(heroHasStopped)
				    trans.localPosition = Vector3.Lerp(trans.localPosition, origPos + new Vector3(xAdjust * multiplier, yAdjust * multiplier, 0.0f), Time.deltaTime * 3.0f);
				else
					trans.localPosition = Vector3.Lerp(trans.localPosition, origPos + new Vector3(xAdjust * multiplier, yAdjust * multiplier, 0.0f), Time.deltaTime * 3.0f);
            }
            else
                trans.localPosition = origPos + new Vector3(xAdjust * multiplier, yAdjust * multiplier, 0.0f);

        }

        public void Destroyed()
        {
            GameObject.DestroyImmediate(gObject);
            gObject = null;
        }
    }

    public List<Layer> layers;

    public HeroInstance hero;

    /// <summary>
    /// Static, so every ParallaxBackground shares one adjustment and it outlives any single
    /// instance. While the hero acts, Update keeps it within xMin..xMax, rounded to hundredths.
    /// </summary>
    public static float xAdjust = 0;
    float xVelocity = 0;
    /// <summary>
    /// Caps how far the adjustment can move in one frame.
    /// </summary>
    public float xVelocityMax = 0.25f;

    float xMax = 10;
    float xMin = -30;

    public static float yAdjust = 0;
    float yVelocity = 0;
    public float yVelocityMax = 0.25f;

    float yMax =  20;
    float yMin = -10;

    public static bool UseLerp = true;

    Vector3 oldPos;
    Vector3 newPos;
    
    public bool isTitleScreen;


    /// <summary>
    /// Layers detached from the camera are no longer children of this object, so they are destroyed
    /// here explicitly rather than along with it.
    /// </summary>
    void OnDestroy()
    {
        foreach(var layer in layers)
        {
            layer.Destroyed();
        }

        layers.Clear();

        hero = null;
    }

    // Use this for initialization
    void Start ()
    {
		if(isTitleScreen)
		{
			// The title screen has no hero, so hero stays null and Update always takes the mouse
			// branch.
			transform.parent = GameObject.Find("tk2dCamera0").transform;
		}
		else
		{
	        hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	        transform.parent = hero.transform.Find("Ground Camera");
		}
        
        tk2dCamera cam = transform.parent.GetComponent<tk2dCamera>();

		if(setPosToCameraCenter)
		{
			transform.localPosition = new Vector3(cam.ScaledResolution.x / 2.0f, cam.ScaledResolution.y / 2.0f, 1200);
		}
		else
		{
			transform.localPosition = Vector3.zero;
		}

        foreach(var layer in layers)
        {
            if(layer.detachFromCamera)
            {
                // Setting parent to null keeps the layer's world position from just after this
                // object was placed, so the layer stops following the camera.
                layer.gObject.transform.parent = null;
            }
        }

        // Seeding oldPos stops the first Update from treating the initial placement as movement.
        oldPos = transform.position;
	}
	


	// Update is called once per frame
	void Update ()
    {
        // Movement is read only while the hero has an action. Otherwise the velocities and
        // adjustments keep their last values.
        if(hero != null && hero.actionType != HeroActionType.None)
        {
            newPos = transform.position;
            
            if(oldPos != newPos)
            {
                // The velocity has the opposite sign to the motion. Moving left raises xVelocity
                // by the frame time, about 0.016 per frame at 60 fps, up to xVelocityMax.
                if(newPos.x < oldPos.x)
                {
                    xVelocity += Time.deltaTime;
                    xVelocity = Mathf.Min(xVelocity, xVelocityMax);
                }
                else if(newPos.x > oldPos.x)
                {
                    xVelocity -= Time.deltaTime;
                    xVelocity = Mathf.Max(xVelocity, -xVelocityMax);
                }
                else
                {
                    // An unchanged axis decays by 5% per frame, but only on frames where the other
                    // axis moved. A frame with no movement at all leaves both velocities as they
                    // are.
                    xVelocity *= 0.95f;
                }
                
                if(newPos.y < oldPos.y)
                {
                    yVelocity += Time.deltaTime;
                    yVelocity = Mathf.Min(yVelocity, yVelocityMax);
                }
                else if(newPos.y > oldPos.y)
                {
                    yVelocity -= Time.deltaTime;
                    yVelocity = Mathf.Max(yVelocity, -yVelocityMax);
                }
                else
                {
                    yVelocity *= 0.95f;
                }
            }
            
            oldPos = newPos;
            
            
            
            // Adds the velocity to the adjustment, then clamps and rounds to hundredths. For
            // example, xAdjust 9.9 with xVelocity 0.25 gives min(10.15, 10) = 10.
            if(xAdjust <= xMax && xVelocity > 0)
            {
                xAdjust = Mathf.Round(Mathf.Min(xAdjust + xVelocity, xMax) * 100) / 100;            
            }
            else if(xAdjust >= xMin && xVelocity < 0)
            {
                xAdjust = Mathf.Round(Mathf.Max(xAdjust + xVelocity, xMin) * 100) / 100;
            }
            
            if(yAdjust <= yMax && yVelocity > 0)
            {
                yAdjust = Mathf.Round(Mathf.Min(yAdjust + yVelocity, yMax) * 100) / 100;
            }
            else if(yAdjust >= yMin && yVelocity < 0)
            {
                yAdjust = Mathf.Round(Mathf.Max(yAdjust + yVelocity, yMin) * 100) / 100;
            }
        }


        
        if(hero != null && hero.heroMover != null && hero.heroMover.path != null)
        {
            // A path with fewer than three points passes heroHasStopped as true. Either way, every
            // layer eases toward its target.
            if(hero.heroMover.path.Count < 3)
            {
                for(int i = 0; i < layers.Count; i++)
                {
                    layers[i].UpdatePosition(xAdjust, yAdjust, true, true);
                }
            }
            else
            {
                for(int i = 0; i < layers.Count; i++)
                {
                    layers[i].UpdatePosition(xAdjust, yAdjust, true);
                }
            }
        }
        else
        {
            // Takes the mouse's offset from the screen centre and scales it by 0.1. On a 1920 by
            // 1080 screen, a mouse at (1160, 540) gives xAdjust 20 and yAdjust 0. These values
            // replace the shared adjustment outright and are not held to xMin..xMax.
            Vector3 newPoint = (Input.mousePosition - new Vector3(Screen.width, Screen.height, 0) * 0.5f) * 0.1f;
            xAdjust = newPoint.x;
            yAdjust = newPoint.y;

            for(int i = 0; i < layers.Count; i++)
            {
                // In this mode only looping layers and mouse-reading layers move; the rest keep
                // their last position.
                if(layers[i].loop || layers[i].readMouseInput)
                {
                    layers[i].UpdatePosition(xAdjust, yAdjust, true);
                }
            }
        }
    }
}
