// Stands in for Boo.Lang.Builtins: shell runs a program and returns what it printed; where there is no such program, it prints
// what it would run, as Application.OpenURL does.
using System.ComponentModel;
using System.Diagnostics;

namespace Boo.Lang
{
	public static class Builtins
	{
		public static string shell (string filename, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(filename, arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.CreateNoWindow = true;
			try {
				using (Process process = Process.Start(info)) {
					string output = process.StandardOutput.ReadToEnd();
					process.WaitForExit();
					return output;
				}
			}
			catch (Win32Exception) {
				System.Console.WriteLine("shell: " + filename + " " + arguments);
				return string.Empty;
			}
		}
	}
}
