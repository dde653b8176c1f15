/*
 * Its one setter returns the builder for chaining, and Build yields the container.
 */
namespace BelriVo.Core.Common.DataStore {
	public interface ISystemInfoContainerBuilder {
		ISystemInfoContainerBuilder ShowedStorageShortageAlertDialog(bool value);
		ISystemInfoContainer Build();
	}
}
