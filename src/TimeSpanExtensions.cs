/*
 * Turns an elapsed span into a rough "N units ago" phrase by testing thresholds from smallest to
 * largest and returning at the first match.
 */
using System;

public static class TimeSpanExtensions
{
	public static string ToFriendlyString (this TimeSpan timeSpan)
	{
		// Negative spans, meaning a future time, show as a placeholder.
		if (timeSpan.TotalSeconds < 0) {
			return "---";
		}

		if (timeSpan.TotalSeconds < 2) {
			return "1 second ago";
		}

		if (timeSpan.TotalMinutes < 1) {
			return (int)Math.Round (timeSpan.TotalSeconds) + " seconds ago";
		}

		if (timeSpan.TotalMinutes < 1.6f) {
			return "1 minute ago";
		}

		if (timeSpan.TotalMinutes < 50) {
			return (int)Math.Round (timeSpan.TotalMinutes) + " minutes ago";
		}

		if (timeSpan.TotalMinutes < 90) {
			return "1 hour ago";
		}

		if (timeSpan.TotalHours < 24) {
			return (int)Math.Round (timeSpan.TotalHours) + " hours ago";
		}

		if (timeSpan.TotalDays < 6.4f) {
			// E.g. 86.4 hours / 24 = 3.6, which rounds to "4 days ago".
			return (int)Math.Round (timeSpan.TotalHours / 24) + " days ago";
		}

		if (timeSpan.TotalDays < 11) {
			return "1 week ago";
		}

		if (timeSpan.TotalDays < 28) {
			return (int)Math.Round (timeSpan.TotalDays / 7) + " weeks ago";
		}

		if (timeSpan.TotalDays < 45) {
			return "1 month ago";
		}

		if (timeSpan.TotalDays < 340) {
			// Months count as 30 days: 100 days gives 3.33, rounding to "3 months ago".
			return (int)Math.Round (timeSpan.TotalDays / 30) + " months ago";
		}

		// Anything under 547 days, about a year and a half, reads as one year.
		if (timeSpan.TotalDays < 365 + 182) {
			return "1 year ago";
		}

		if (timeSpan.TotalDays < 365 + 310) {
			return "1 and a half years ago";
		}

		return (int)Math.Round (timeSpan.TotalDays / 365) + " years ago";
	}
}
