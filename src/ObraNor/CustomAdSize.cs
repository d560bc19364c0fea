/*
 * Ad size choices: the five presets that AdSize offers, plus Custom.
 */
namespace ObraNor
{
	public enum CustomAdSize
	{
		Banner,
		Custom,
		IABBanner,
		Leaderboard,
		MediumRectangle,
		SmartBanner
	}
}
