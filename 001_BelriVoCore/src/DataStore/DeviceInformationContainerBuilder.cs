using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
  /// <summary>
  /// Fluent builder; setters return this so calls can be chained before Build.
  /// </summary>
  public class DeviceInformationContainerBuilder
  {
    private DeviceInformationContainer _container;

    public DeviceInformationContainerBuilder()
    {
      _container = new DeviceInformationContainer();
    }

    /// <summary>
    /// Set Line1Number
    /// </summary>
    /// <param name="data">Line1Number</param>
    public DeviceInformationContainerBuilder Line1Number(string data)
    {
      _container.Line1Number = data;
      return this;
    }

    /// <summary>
    /// Set SubscriberId
    /// </summary>
    /// <param name="data">SubscriberId</param>
    public DeviceInformationContainerBuilder SubscriberId(string data)
    {
      _container.SubscriberId = data;
      return this;
    }

    /// <summary>
    /// Builds a DeviceInformationContainer.
    /// </summary>
    /// <returns>a DeviceInformationContainer</returns>
    public IDeviceInformationContainer Build()
    {
      // Every call wraps the same inner container, so setters used after Build also change
      // containers that were already built.
      return new LocalDeviceInformationContainer(_container);
    }
  }
}
