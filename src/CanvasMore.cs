/*
 * Sends the privacy, feedback and feature request buttons to the matching GameManager calls, with
 * appearance handled by CanvasBase.
 */
using UnityEngine;

public class CanvasMore : CanvasBase {
    public static readonly string Tag = "CanvasMore";

    // OnPrivacyClick is called when the privacy button is clicked
    public void OnPrivacyClick() {
        GameManager.OpenPrivacy();
    }
    
    // OnFeedbackClick is called when the feedback button is clicked
    public void OnFeedbackClick() {
        GameManager.OpenFeedback();
    }

    // OnFeatureRequestClick is called when the feature request button is clicked
    public void OnFeatureRequestClick() {
        GameManager.RequestFeature();
    }
}
