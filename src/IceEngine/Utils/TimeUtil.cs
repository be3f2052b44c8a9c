/*
 * Converts a millisecond count to display text; past 99 minutes the minutes field simply widens.
 */
namespace IceEngine.Utils
{
	public static class TimeUtil
	{
		/// 毫秒 -> "分:秒.百分秒"，如 83450 -> "01:23.45"
		public static string FormatMilliSecondsToString(int ms)
		{
			return string.Format("{0:00}:{1:00}.{2:00}", ms / 60000, ms / 1000 % 60, ms / 10 % 100);
		}
	}
}
