// Stand-in for Android (Mono.Android): not the real Mono.Android. The current activity is shared with the
// Plugin.CurrentActivity stand-in.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plugin.CurrentActivity")]
