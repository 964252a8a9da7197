using System;
using System.Diagnostics;
using System.IO;

// Runs the host (the start the README names) on typed commands, the way a player drives it.
public sealed class Host
{
	// The menu of the Game scene on the start track (the tutorial is marked done before the first frame).
	public const string Menu = "set SessionManager.current.IsTutorialCompleted true; wait 16";

	// Each host gets its own saved data, in a folder that goes when the tests end.
	static readonly string Folder = Directory.CreateTempSubdirectory("rhinbo-tests-").FullName;
	static Host() { AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(Folder, true); }

	public readonly string PrefsFile = Path.Combine(Folder, Guid.NewGuid().ToString("N"));

	// Starts the host, types the commands, and returns all it printed once it quits.
	public string Run(string commands)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.Environment["PLAYERPREFS_FILE"] = PrefsFile;
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
			process.StandardInput.Close();
			System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + errors.Result;
		}
	}
}
