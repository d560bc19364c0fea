using System;

namespace GoogleMobileAds.Api
{
  // The event arguments for the AdFailedToLoad event.
  public class AdFailedToLoadEventArgs : EventArgs
  {
    // The error message.
    public string Message { get; set; }
  }
}
