using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;


public class privacypolicy : MonoBehaviour
{
    public GameObject scrollview;
    public GameObject crossbt;
    public GameObject privacyButton;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    /// <summary>
    /// The two handlers are exact opposites. The panel and its close button always show together
    /// while the privacy button hides, so only one control is visible.
    /// </summary>
    public void OnExitButtonClicked()
    {
        scrollview.SetActive(false);
        crossbt.SetActive(false);
        privacyButton.SetActive(true);
    }

    public void OnPrivacyButtonClicked()
    {
        scrollview.SetActive(true);
        crossbt.SetActive(true);
        privacyButton.SetActive(false);
    }
}
