using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour
{

	public Image fadeOutPanel;
	public GameObject loader;
    public float fadeOutTime = 0.5f;
    private float currentFadeTime;
    private float currentFadeOutTime;
    private bool isFadingIn;

    /// <summary>
    /// Fades the panel from clear to black over fadeOutTime seconds, then loads the scene. For
    /// example, 0.5 s takes about 30 frames at 60 fps.
    /// </summary>
    public IEnumerator FadeOutAndLoad(string scene)
    {
        //display the panel
        gameObject.SetActive(true);
        //If we are fading int, skip a frame
        if (isFadingIn)
            yield return null;
        //Start with the current alpha
        currentFadeOutTime = 0;
        //the red , green, blue   this color alpha numbers only from 1 to 0
        Color startColor = new Color(0, 0, 0, 0f);
        //the color we want to lerp to.  it happens after we fully color the panel
        Color endColor = new Color(0, 0, 0, 1f);
        //turn on the fade panel (activate the fade out panel)
        fadeOutPanel.gameObject.SetActive(true);
        //startcolor variable is used to decide how much it fade out to make the panel black
        fadeOutPanel.color = startColor;
        //Update till we are fully faded out
        while (currentFadeOutTime < 1f)
        {
            //bring the fade panel to top
            transform.SetAsLastSibling();
            //as we are updating  using the delta time  the fadeOutTime variable is multiplied by 1 (the rate is 1)
            currentFadeOutTime += Time.deltaTime * (1 / fadeOutTime);
            //use to create a new colfor for fadeoutpanel
            Color newColor = Color.Lerp(startColor, endColor, currentFadeOutTime);
            //update the color of the fadeIn panel
            fadeOutPanel.color = newColor;
            // Advances one step per frame. Progress can pass 1 on the last step, and Color.Lerp
            // clamps it to full black.
            yield return null;
        }
        // Reset so the next call starts from clear.
        currentFadeOutTime = 0;
        //after the fade out panel is displayed as a black screen , then load this new scene
        Application.LoadLevel(scene);
    }
    /// <summary>
    /// Reverses FadeOutAndLoad, going from black to clear and then hiding the panel.
    /// </summary>
    public IEnumerator FadeIn()
    {
        // While this is set, FadeOutAndLoad waits one frame before starting, so the two fades do
        // not both drive the panel on the same frame.
        isFadingIn = true;
        //start full black
        currentFadeTime = 0;
        //the red , green, blue   this color alpha numbers only from 1 to 0
        Color startColor = new Color(0, 0, 0, 1f);
        //clear to black
        Color endColor = new Color(0, 0, 0, 0f);
        //turn on the fade panel (activate the fade out panel)
        fadeOutPanel.gameObject.SetActive(true);
        //startcolor variable is used to decide how much it fade out to make the panel black
        fadeOutPanel.color = startColor;
        //Update till we are fully faded in
        while (currentFadeTime < 1f)
        {
            //bring the fade panel to top
            transform.SetAsLastSibling();
            // Uses the same duration as the fade out. A fadeOutTime of 0 makes the rate infinite,
            // so the fade ends in one frame.
            currentFadeTime += Time.deltaTime * (1 / fadeOutTime);
            Color newColor = Color.Lerp(startColor, endColor, currentFadeTime);
            fadeOutPanel.color = newColor;
            yield return null;
        }
        //fade panel gameobject is deactivated because it is lerped toward to clearness
        fadeOutPanel.gameObject.SetActive(false);

        // Cleared only after the loop completes.
        isFadingIn = false;
        currentFadeTime = 0;

    }
}
