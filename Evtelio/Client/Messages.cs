/*
 * Keeps the user-visible texts as const strings; an assembly that uses a const has its value built
 * in, so a changed text reaches another assembly only once that assembly is rebuilt.
 */
namespace Evtelio.Client {

/// <summary>
/// Texts the client shows to the user.
/// </summary>
public static class Messages {
	public const string FailedLogin = "Login failed.";
	public const string FailedLoginServerUnavailable = "Login failed: the Evtelio server is unavailable. Please try again later.";
	public const string UnderExeDir = "Under the folder of the application";
	public const string LibCategoryHome = "Home";
	public const string AllApps = "All apps";
	public const string NoApps = "No apps found.";
	public const string AppRun = "Run";
	public const string AppTerminate = "Terminate";
	public const string AppStopVirtIntegration = "Stop virtual integration";
	public const string AppIntegrate = "Integrate";
	public const string AppVirtualIntegration = "Virtual integration";
	public const string AppRemove = "Remove";
	public const string AppClearData = "Clear data";
	public const string AppEditInStudio = "Edit in studio";
	public const string AppExploreOnDisk = "Explore on disk";
	public const string AppWriteOpinion = "Write an opinion";
	public const string AppOpinionWorksWell = "Works well";
	public const string AppReportProblem = "Report a problem";
	public const string AppProperties = "Properties";
}
}
