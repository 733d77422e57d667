// Stand-in for the C runtime's start-up helpers of a mixed assembly. Only the unused start-up
// functions at the end of Module1.TerrainAndUnits.cs reach them; they keep the states those functions set.

public enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

namespace CRuntimeStartup
{
	public struct LanguageSupport { }

	public static class Progress
	{
		public enum State
		{
			Uninitialized,
			Started,
			Completed
		}
	}
}

/// <summary>
/// The start-up state and helpers of the C runtime in a mixed assembly. This module has no native
/// or per-process initialisers and no exit callbacks, so there is nothing to run.
/// </summary>
internal partial class Module1
{
	// uint.MaxValue: no DllMain or vcclrit reason recorded.
	internal static uint __native_dllmain_reason = uint.MaxValue;
	internal static uint __native_vcclrit_reason = uint.MaxValue;
	internal static __enative_startup_state __native_startup_state;
	internal static bool IsPerProcessInitialized;
	internal static bool IsNativeStartupDone;
	internal static bool IsNativeInitialized;
	internal static bool OwnsNativeRuntime;
	internal static bool IsInitialized;
	internal static int ExitCounter;
	internal static int InitCounter;
	internal static CRuntimeStartup.Progress.State ProgressStateA;
	internal static CRuntimeStartup.Progress.State ProgressStateB;
	internal static CRuntimeStartup.Progress.State ProgressStateC;
	internal static CRuntimeStartup.Progress.State ProgressStateD;

	/// <summary>
	/// Whether the module has per-process initialisers: none.
	/// </summary>
	internal static bool HasPerProcessInitializers()
	{
		return false;
	}

	/// <summary>
	/// Whether the module has native initialisers: none.
	/// </summary>
	internal static bool HasNativeInitializers()
	{
		return false;
	}

	/// <summary>
	/// Initialises the default domain: there is nothing to initialise.
	/// </summary>
	internal static void InitializeDefaultDomain()
	{
	}

	/// <summary>
	/// Sets the message the language support reports should loading fail; nothing reports it.
	/// </summary>
	internal static unsafe void SetLoadFailureMessage(LanguageSupportMessage* languageSupport, string message)
	{
	}

	/// <summary>
	/// Runs the handler when the domain unloads or the process exits.
	/// </summary>
	internal static void RegisterExitHandler(System.EventHandler handler)
	{
		System.AppDomain.CurrentDomain.DomainUnload += handler;
		System.AppDomain.CurrentDomain.ProcessExit += handler;
	}

	/// <summary>
	/// The unload handler: runs the domain's exit callbacks.
	/// </summary>
	internal static void OnDomainUnload(object source, System.EventArgs arguments)
	{
		_app_exit_callback();
	}

	internal static void _app_exit_callback()
	{
	}

	internal static void _exit_callback()
	{
	}

	internal static void _cexit()
	{
	}
}
