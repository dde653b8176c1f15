/*
 * Defines the endpoint contract that each configuration subclass fills in, along with the static
 * entry points around it. Current asks the container's IServerConfigurationFactory for an
 * instance. The chosen ServerConfigurationType is persisted in Xamarin.Forms application
 * properties. Service URIs come from resolving fixed relative paths against BaseUri.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BelriVo.Core.Dependency;
using Unity;
using Xamarin.Forms;

[assembly: InternalsVisibleTo("DRARINIX.Test.App.Droid")]
[assembly: InternalsVisibleTo("DRARINIX.Test.App.iOS")]
[assembly: InternalsVisibleTo("DRARINIX.ImapProvisioning.UwpTestApp")]

namespace DRARINIX.ImapProvisioning
{
    public abstract class ServerConfiguration
    {
        internal const string PROPERTY_SERVER_CONFIGURATION_TYPE_KEY =
            "property_server_configuration_type";

        public const string AuIdAuthPath = "ap/auid";
        public const string UseSettingPath = "ap/set";
        public const string SetCombinationPath = "ap/combiset";
        public const string UnsetCombinationPath = "ap/combiunset";
        public const string SettingPath = "ap/mailset";

        public abstract bool IsDevelopment { get; }
        public abstract string UserAgent { get; }

        public abstract string BaseUri { get; }

        public abstract string LoginWithOtherIdUri { get; }
        public abstract string SwitchLineUri { get; }
        public abstract IEnumerable<HttpAuthInfo> HttpAuthInfos { get; }

        public abstract string GenerateUserAgent();

        /// <summary>
        /// Resolves the factory and builds a configuration on every read; nothing is cached here.
        /// </summary>
        public static ServerConfiguration Current
        {
            get
            {
                return DependencyManager.Instance.Container
                    .Resolve<IServerConfigurationFactory>()
                    .GetServerConfiguration();
            }
        }

        /// <summary>
        /// Does nothing without a running Application. Otherwise it stores the enum as int and
        /// starts a save without awaiting it, so it returns before the write finishes.
        /// </summary>
        public static void SetServerConfigurationType(ServerConfigurationType type)
        {
            if (Application.Current == null) return;

            Application.Current.Properties[PROPERTY_SERVER_CONFIGURATION_TYPE_KEY] = (int)type;

            Application.Current.SavePropertiesAsync();
        }

        public static Tuple<bool, ServerConfigurationType> GetServerConfigurationType()
        {
            var type = ServerConfigurationType.None;

            var isSet = false;
            if (Application.Current != null)
            {
                isSet = Application.Current.Properties
                    .TryGetValue(PROPERTY_SERVER_CONFIGURATION_TYPE_KEY, out var value);

                // Unboxes as int, matching the int boxed by SetServerConfigurationType.
                if (isSet) type = (ServerConfigurationType)(int)value;
            }

            // Item1 is false when there is no app or no stored value, and Item2 then stays None.
            return new Tuple<bool, ServerConfigurationType>(isSet, type);
        }

        public static IEnumerable<string> ExternalAppSchemes { get; } =
            new string[] { "control-auoneidsetting", "auonemkt", "ast-servicestart" };

        public string SettingUri
        {
            get { return BaseUriWithPath(SettingPath); }
        }

        public string AuIdAuthUri {
            get { return BaseUriWithPath(AuIdAuthPath); }
        }

        private string BaseUriWithPath(string path)
        {
            // Relative resolution depends on BaseUri's trailing slash: the production base plus
            // ap/mailset gives path /ap/mailset on that host, whereas a base path without the
            // slash would have its last segment replaced.
            return new Uri(new Uri(BaseUri), path).ToString();
        }
    }
}
