// Stand-in for the Produire runtime (Produire.Core), the maker's product: it does not interpret Produire,
// it shows the script with the libraries and arguments it was given. See README.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using Produire.TypeModel;
using Produire.TypeModel.Core;

namespace Produire {
	public interface IMessageNotifier {
		void Show(string text, string caption);
	}
	
	public class ScriptEngine {
		private static IMessageNotifier notifier;
		public string[] ApplicationArguments;
		
		public static void SetMessageNotifier(IMessageNotifier n) {
			notifier = n;
		}
		
		public void SetDreamer() {
		}
		
		public void SetInvokeControl() {
		}
		
		public void Run(ProduireFile file, PluginManager plugins) {
			notifier.Show(string.Join("\n", plugins.files) + "\n" + string.Join(" ", ApplicationArguments) + "\n" + file.text, file.name);
		}
	}
}

namespace Produire.TypeModel {
	public class PluginManager {
		internal List<string> files = new List<string>();
		
		public static Dictionary<string, Assembly> GetResourceAssemblies(Dictionary<string, Assembly> list) {
			Assembly entry = Assembly.GetEntryAssembly();
			foreach (string name in entry.GetManifestResourceNames()) {
				if (name.EndsWith(".PApplication.resources")) {
					foreach (DictionaryEntry e in new ResourceReader(entry.GetManifestResourceStream(name))) {
						list[(string) e.Key] = Assembly.Load((byte[]) e.Value);
					}
				}
			}
			return list;
		}
		
		public static void LoadBaseLibrary() {
		}
		
		public void LoadAsStandard(Assembly assembly, string fileName) {
			files.Add(fileName);
		}
	}
}

namespace Produire.TypeModel.Core {
	public class ProduireFile {
		internal string name, text;
		
		public static ProduireFile Load(Assembly assembly, string project, string name) {
			Stream s = assembly.GetManifestResourceStream(project + "." + name);
			if (s == null) return null;
			ProduireFile file = new ProduireFile();
			file.name = name;
			file.text = new StreamReader(s).ReadToEnd();
			return file;
		}
	}
}
