/*
 * Shows the remaining count and description of the item to find, masked with placeholder dashes
 * until Detective's game-started event fires. ShowDesc unsubscribes itself, so it reveals once per
 * subscription.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class DetectiveUI : MonoBehaviour
{
	public UILabel m_detectiveItemDescLabel;

    ObscuredBool m_obfuscateLabel;

    // Use this for initialization
    void Start () 
	{
        m_obfuscateLabel = true;

        Detective.OnGameStarted += ShowDesc;
    }

    public void ShowDesc()
    {
        Detective.OnGameStarted -= ShowDesc;

        m_obfuscateLabel = false;
    }

    public void HideDesc()
    {
        m_obfuscateLabel = true;
    }
	
	// Update is called once per frame
	void Update () 
	{
        if (m_obfuscateLabel)
        {
            m_detectiveItemDescLabel.text = "-- --------";
        }
        else
        {
            // Rebuilt every frame, so the count and description follow Detective's state without
            // extra events.
            m_detectiveItemDescLabel.text = Detective.RemainingToFind + " " + Detective.CurrentItemDesc;
        }
    }
}
