/*
 * Sets a label to the game name plus GameManager's version when the about screen starts, and sends
 * each link button to the matching GameManager call that opens an outside page. Appearing and
 * disappearing are inherited from CanvasBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAbout : CanvasBase {
    public static readonly string Tag = "CanvasAbout";

    public Text labelVersion;

    // Use this for initialization
    void Start () {
        labelVersion.text = string.Format("Poly and the Marble Maze v{0}", GameManager.VersionGame);
    }

    // OnWebsiteClick is called when the website button is clicked
    public void OnWebsiteClick() {
        GameManager.OpenWebsite();
    }

    // OnFacebookClick is called when the Facebook button is clicked
    public void OnFacebookClick() {
        GameManager.OpenFacebook();
    }

    // OnTwitterClick is called when the Twitter button is clicked
    public void OnTwitterClick() {
        GameManager.OpenTwitter();
    }

    // OnGamesClick is called when the Game button is clicked
    public void OnGamesClick() {
        GameManager.LinkToPublisher();
    }
}
