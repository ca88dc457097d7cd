/*
 * Runs the About screen. Awake loads level data, finds the scene objects, writes the version
 * string onto a text mesh and its five outline and shadow copies, and hides the secret panel.
 * Start shows the secret panel once, in place of the about panel, when a cheat flag is set, and
 * saves the unlock. Update first fades the black Fader from opaque to clear. It then watches for
 * the secret panel closing and for a click on the back button. That click starts a reverse fade,
 * and the main menu scene loads when the fade ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class About : MenuBase
{
    SpriteRenderer Fader;
    /// <summary>
    /// False during the opening fade; the panel and input handling in Update run only once it turns
    /// true.
    /// </summary>
    bool Loaded;
    /// <summary>
    /// Set by a completed back-button click; from then on each frame advances the fade to black.
    /// </summary>
    bool BackPressed;

    /// <summary>
    /// Delay after the secret panel reports Closed before the panels swap back. It is not reset in
    /// this class, so it counts down once per scene load.
    /// </summary>
    float SecretCloseTimer = 0.3f;

    GameObject BackButton;
    /// <summary>
    /// Object under the pointer at mouse-down, checked again at mouse-up.
    /// </summary>
    GameObject PressedButton;

    GameObject SecretPanel;
    GameObject AboutPanel;

    void Awake()
    {
        ApplicationData.LoadLevelData();

        Init();

        Fader = GameObject.Find("Fader").GetComponent<SpriteRenderer>();

        // Raycast hits are compared against this Body child, so the collider must sit on the child
        // and not on the BackButton parent.
        BackButton = GameObject.Find("BackButton").transform.Find("Body").gameObject;

        GameObject VersionNumber = GameObject.Find("VersionNumber").gameObject;
        // The main text draws at order 10 and its border and shadow copies at 9, so the copies
        // stay behind it.
        VersionNumber.GetComponent<MeshRenderer>().sortingOrder = 10;
        VersionNumber.transform.Find("Border1").GetComponent<MeshRenderer>().sortingOrder = 9;
        VersionNumber.transform.Find("Border2").GetComponent<MeshRenderer>().sortingOrder = 9;
        VersionNumber.transform.Find("Border3").GetComponent<MeshRenderer>().sortingOrder = 9;
        VersionNumber.transform.Find("Border4").GetComponent<MeshRenderer>().sortingOrder = 9;
        VersionNumber.transform.Find("Shadow").GetComponent<MeshRenderer>().sortingOrder = 9;
        // The same string goes on all six meshes so the outline and shadow match the text.
        VersionNumber.GetComponent<TextMesh>().text = "Demo version " + ApplicationData.VersionNumber;
        VersionNumber.transform.Find("Border1").GetComponent<TextMesh>().text = "Demo version " + ApplicationData.VersionNumber;
        VersionNumber.transform.Find("Border2").GetComponent<TextMesh>().text = "Demo version " + ApplicationData.VersionNumber;
        VersionNumber.transform.Find("Border3").GetComponent<TextMesh>().text = "Demo version " + ApplicationData.VersionNumber;
        VersionNumber.transform.Find("Border4").GetComponent<TextMesh>().text = "Demo version " + ApplicationData.VersionNumber;
        VersionNumber.transform.Find("Shadow").GetComponent<TextMesh>().text = "Demo version " + ApplicationData.VersionNumber;

        GameObject CreatedBy = GameObject.Find("CreatedBy").gameObject;
        CreatedBy.GetComponent<MeshRenderer>().sortingOrder = 10;
        CreatedBy.transform.Find("Border1").GetComponent<MeshRenderer>().sortingOrder = 9;
        CreatedBy.transform.Find("Border2").GetComponent<MeshRenderer>().sortingOrder = 9;
        CreatedBy.transform.Find("Border3").GetComponent<MeshRenderer>().sortingOrder = 9;
        CreatedBy.transform.Find("Border4").GetComponent<MeshRenderer>().sortingOrder = 9;
        CreatedBy.transform.Find("Shadow").GetComponent<MeshRenderer>().sortingOrder = 9;

        SecretPanel = GameObject.Find("Secret");
        AboutPanel = GameObject.Find("About");
        // GameObject.Find only returns active objects, so the panel is looked up before it is
        // deactivated and kept in a field for Start and Update.
        SecretPanel.SetActive(false);
    }

    void Start()
    {
        // Consumes the one-shot flag: it is cleared and CheatUnlocked is saved through
        // SaveSettings, which stores LevelLock = 1, so the secret panel shows only on this visit.
        if (ApplicationData.CheatPerformed == true)
        {
            SecretPanel.transform.Find("Text").GetComponent<MeshRenderer>().sortingOrder = 30;
            AboutPanel.SetActive(false);
            SecretPanel.SetActive(true);

            ApplicationData.CheatPerformed = false;
            ApplicationData.CheatUnlocked = true;
            ApplicationData.SaveSettings();
        }
    }

    void Back()
    {
        SceneManager.LoadScene("MainMenu");
    }

    void Reset()
    {
        Selection = null;
        Touched = null;
    }

    void Update()
    {
        if (Loaded == false)
        {
            // Counts down to 0. For example, with FadeTimer at 0.125 the lerp factor is 0.5, so
            // the Fader alpha is 0.5, and at 0 the screen is clear.
            FadeTimer -= Time.deltaTime;
            if (FadeTimer <= 0)
            {
                Loaded = true;
                FadeTimer = 0;
            }

            Fader.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), FadeTimer / 0.25f);
        }
        else
        {
            // Swaps the about panel back in once the Secret component reports Closed and
            // SecretCloseTimer has run out.
            if (SecretPanel.activeSelf == true && SecretPanel.GetComponent<Secret>().Closed == true)
            {
                SecretCloseTimer -= Time.deltaTime;
                if (SecretCloseTimer <= 0)
                {
                    SecretPanel.SetActive(false);
                    AboutPanel.SetActive(true);
                }
            }

            Vector2 MousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            
            if (BackPressed)
            {
                FadeTimer -= Time.deltaTime;
                if (FadeTimer <= 0)
                {
                    FadeTimer = 0;
                }

                // The lerp runs the other way: at FadeTimer 0.25 the factor is 1, giving clear,
                // and at 0 the Fader is fully black, which is when Back loads the menu.
                Fader.color = Color.Lerp(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), FadeTimer / 0.25f);

                if (FadeTimer <= 0)
                {
                    Back();
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                // A zero direction with a 0.01 distance acts as a pick at the pointer position and
                // returns every collider there.
                RaycastHit2D[] hits = Physics2D.RaycastAll(MousePosition, new Vector2(0, 0), 0.01f);

                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.gameObject == BackButton)
                    {
                        PressedButton = BackButton;
                        break;
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(MousePosition, new Vector2(0, 0), 0.01f);

                for (int i = 0; i < hits.Length; i++)
                {
                    // A press counts only when both the down and the up land on the button.
                    if (hits[i].collider.gameObject == BackButton && PressedButton == BackButton)
                    {
                        // Restarts the timer at the full 0.25 seconds so the fade-out lerp begins
                        // from clear.
                        FadeTimer = 0.25f;
                        BackPressed = true;
                        break;
                    }
                }

                // Cleared on every release, so a later release over the button needs a new press.
                PressedButton = null;
            }
        }
    }
}
