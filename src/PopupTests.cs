/*
 * Test hooks that open each kind of popup through PopUpTools, using a sample title, text and
 * image. CustomBox opens an empty dialog and then adds customContent through the static current
 * popup. LoadingBox arranges for that current popup to close after one second.
 */
using UnityEngine;
using TELVOVIO.Engine;


public class PopUpTests : MonoBehaviour
{
    public Texture2D spriteTelbedex = null;
    public GameObject customContent;

    public void ActionBox()
    {
        PopUpTools.CreateActionBox(
            "TELBEDEX POKER",
            "Assieds-toi aux cotés d'Telbedex aux plus prestigieuses tables de Poker et remporte la mise !",
            null,
            spriteTelbedex,
            string.Empty);
    }

    public void DialogBox()
    {
        PopUpTools.CreateDialogBox(
            "TELBEDEX POKER",
            "Assieds-toi aux cotés d'Telbedex aux plus prestigieuses tables de Poker et remporte la mise !",
            null,
            "http://media.example/images/dream/3.1.jpg",
            null,
            null,
            "Change my dream",
            false
            );
    }

    public void HelpBox()
    {
        PopUpTools.CreateHelpBox(
            "TELBEDEX POKER",
            "Assieds-toi aux cotés d'Telbedex aux plus prestigieuses tables de Poker et remporte la mise !",
            spriteTelbedex
            );
    }

    public void CustomBox()
    {
        // The next line assumes PopUpTools.Instance is the dialog just created. AddContent hides
        // that popup's other children and places a copy of customContent inside it.
        PopUpTools.CreateDialogBox(string.Empty, string.Empty, null, null, null, string.Empty);
        PopUpTools.Instance.AddContent(customContent);
    }

    public void LoadingBox()
    {
        PopUpTools.CreateLoadingBox("LOADING");
        // Invoke finds the method by its name, so renaming DestroyCurrent would stop the close
        // without any error.
        Invoke("DestroyCurrent", 1.0f);
    }

    void DestroyCurrent()
    {
        // The null check handles the case where no popup is current when the delayed call runs.
        if(PopUpTools.Instance != null)
            PopUpTools.Instance.Close();
    }
}
