/*
 * Settings for an analytics service; Debug starts false until it is set.
 */
namespace BelriVo.Core.Common.AnalyticsService.Interfaces {
	public class AnalyticsConfigurations
	{
		public bool Debug { get; set; } = false;
	}
}
