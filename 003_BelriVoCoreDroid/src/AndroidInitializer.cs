/*
 * Registers the Android implementations of shared application and UI services into the Unity
 * container that the Prism app builds, plus services needed only in debug or test builds.
 */
using System.Diagnostics;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Droid.Debug.Utility;
using BelriVo.Core.Droid.Services;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Debug.Utility;
using BelriVo.Core.UI.Services;
using Prism;
using Prism.Common;
using Prism.Unity;
using Unity;

namespace BelriVo.Core.Droid
{
	public class AndroidInitializer : IPlatformInitializer
	{
		public virtual void RegisterTypes(IUnityContainer container)
		{
			container.RegisterType<IApplicationProvider, BelriVoApplicationProvider>();
			container.RegisterType<IEntryAlertService, EntryAlertService>();
			container.RegisterType<IEditorAlertService, EditorAlertService_Android>();
			RegisterDebugTypes(container);
		}

		/// <summary>
		/// The Conditional attributes mean calls to this method, including any override, take
		/// effect only in builds that define DEBUG or TESTING.
		/// </summary>
		[Conditional("DEBUG"), Conditional("TESTING")]
		protected virtual void RegisterDebugTypes(IUnityContainer container)
		{
			container.RegisterType<IDebugSystemInfo, DebugSystemInfo_Android>();
		}
	}
}
