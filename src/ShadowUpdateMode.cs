/// <summary>
/// Once or Continuous; the level scene makes shadow height and size updates Continuous.
/// </summary>
public enum ShadowUpdateMode
{
    Once,
    Continuous
}
