/*
 * A UILabel that starts at zero alpha, drifts by MovementMagnitude plus random noise through its
 * TweenPosition and runs all its tweens at Start. It destroys itself after Lifetime seconds.
 * LinkToItem places it over an item by mapping the item's world position to the screen and back
 * through the UI camera.
 */
using UnityEngine;
using CasualUtilities;


public class FloatingLabel : MonoBehaviour {

    public float Lifetime = 1.0f;
    public Vector3 MovementMagnitude = new Vector3(0.0f, 40.0f, 0.0f);
    public Vector3 NoiseFactor = new Vector3(0.3f, 0.1f, 0.0f);

    /// <summary>
    /// Seconds left before self-destruction, held at -1 until Start copies Lifetime into it.
    /// </summary>
    private float m_timeLeft = -1.0f;

    void Awake()
    {
        UILabel label = GetComponent<UILabel>();
        if (!label)return;
        label.alpha = 0.0f;
    }

	public virtual void Start () 
	{
        m_timeLeft = Lifetime;

        // the label's transform is modified in given tween position to make it move to the hud

        TweenPosition pos = gameObject.GetComponent<TweenPosition>();
        if (pos)
        {
            pos.from = gameObject.transform.localPosition;
            pos.to = pos.from + MovementMagnitude  + GetRandomNoise();

        }
        
        // start all tweens explicitly since they have been set to not auto play
        foreach (UITweener tween in GetComponents<UITweener>())
        {
            tween.enabled = true;
        }
	}
	
	// Update is called once per frame
	public void Update () 
	{
        // Once the countdown reaches zero the component stops updating and the object is
        // destroyed, so a Lifetime of 0 removes the label on its first frame.
        m_timeLeft -= Time.deltaTime;
        
        if (m_timeLeft <= 0.0f)
        {
            enabled = false;
            Destroy(gameObject);
        }
	}

    protected Vector3 GetRandomNoise()
    {
        // Each axis spans magnitude times factor. With the defaults, x noise is always 0 because
        // MovementMagnitude.x is 0, and y varies within ±40·0.1 = ±4.
        return new Vector3(
            UnityEngine.Random.Range(-1.0f, 1.0f) * MovementMagnitude.x * NoiseFactor.x,
            UnityEngine.Random.Range(-1.0f, 1.0f) * MovementMagnitude.y * NoiseFactor.y,
            0.0f);
    }

    /// <summary>
    /// Positions the floating label at the given item, using the appropriate offset.
    /// </summary>
    public virtual void LinkToItem(Item item)
    {   
        UIRoot root = UIRoot.list[0];
		if (root == null) return;
		Transform UICamera = root.transform.FindChild("Camera");
        Camera cam = UICamera != null ? UICamera.GetComponent<Camera>() : null;
        if (cam == null) return;

        Vector3 screenPoint = ScreenWorldUtilities.WorldToScreen(item.transform.position);
        Vector3 worldPos = cam.ScreenToWorldPoint(screenPoint);
        worldPos.z = 0.0f;

        transform.position = worldPos;
    }

}
