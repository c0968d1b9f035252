/*
 * Boots a scripting host from assemblies that are stored as byte arrays in the embedded resource
 * set. The static constructor loads six of these assemblies into a shared dictionary keyed by full
 * name. It also hooks assembly resolution, so any other requested name is loaded from the same
 * resources on demand. Main then calls RunCode, which passes the dictionary to PluginManager,
 * unhooks the resolver and registers the six assemblies as standard libraries. RunCode finally
 * configures a ScriptEngine and runs the embedded script file if that file loads.
 */
using Produire;
using Produire.TypeModel;
using Produire.TypeModel.Core;
using Produire.CoreLibrary;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Windows.Forms;

class MainClass {
	
	private static ScriptEngine se;
	/// <summary>
	/// Cache of loaded assemblies, keyed both by requested name and by full name. A null value
	/// marks a name whose load failed or is still in progress.
	/// </summary>
	public static Dictionary<string, Assembly> list = new Dictionary<string, Assembly>();
	private static ResourceManager rm = new ResourceManager("CSV2TEXT_FREE.PApplication", System.Reflection.Assembly.GetExecutingAssembly());
	
	/// <summary>
	/// Runs before Main, so the resolver is in place before any code needs the embedded assemblies.
	/// </summary>
	static MainClass() {
		AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Resolve);
		Assembly a = Assembly.Load((byte[]) rm.GetObject("utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
		list[a.FullName] = a;
		a = Assembly.Load((byte[]) rm.GetObject("Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
		list[a.FullName] = a;
		a = Assembly.Load((byte[]) rm.GetObject("Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
		list[a.FullName] = a;
		a = Assembly.Load((byte[]) rm.GetObject("utopiat.Control, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
		list[a.FullName] = a;
		a = Assembly.Load((byte[]) rm.GetObject("Produire.Data.Base, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
		list[a.FullName] = a;
		a = Assembly.Load((byte[]) rm.GetObject("Produire.Data.Grid, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"));
		list[a.FullName] = a;
		
	}
	
	private static Assembly Resolve(object sender, ResolveEventArgs args) {
	string n = args.Name;
	
	if(! list.ContainsKey(n)) {
		// Storing null first means a nested request for the same name during the load gets null
		// instead of recursing. It also means a failed load is never retried.
		list[n] =  null;
		try {
			Assembly asm = Assembly.Load((byte[]) rm.GetObject(n));
			list[n] = asm;
			list[asm.FullName] = asm; //名前の少ない方も用意
		} catch (Exception) {
		}
	}
	
	// Returns null when no resource matched the name or when loading threw.
	return list[n];
}
	internal void RunCode(string[] applicationArguments) {
		
		list = PluginManager.GetResourceAssemblies(list);
		// From here on the resolver no longer runs. The lookups below read the dictionary that
		// PluginManager returned.
		AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(Resolve);
		PluginManager.LoadBaseLibrary();
		
		PluginManager pl = new PluginManager();
		
		
		pl.LoadAsStandard(list["utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "utopiat.Host.dll");
		pl.LoadAsStandard(list["Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "Produire.Core.dll");
		pl.LoadAsStandard(list["Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "Produire.WinControl.dll");
		pl.LoadAsStandard(list["utopiat.Control, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "utopiat.Control.dll");
		pl.LoadAsStandard(list["Produire.Data.Base, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "Produire.Data.Base.dll");
		pl.LoadAsStandard(list["Produire.Data.Grid, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11"], "Produire.Data.Grid.dll");
		
		Assembly entryAssembly = Assembly.GetEntryAssembly();
		ScriptEngine.SetMessageNotifier(new WinFormMessageNotifier());	//メッセージハンドラを登録
		
			se = new ScriptEngine();
			se.ApplicationArguments = applicationArguments;
			se.SetDreamer();
			se.SetInvokeControl();

		ProduireFile file = ProduireFile.Load(entryAssembly, "CSV2TEXT_FREE", "CSV2TEXT_FREE.rdrx");
		

		// If the script file cannot be loaded, nothing runs and Main simply returns.
		if(file != null) se.Run(file, pl);

	}
	
	[STAThread]
	public static void Main(string[] a) {
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		MainClass app = new MainClass();
		app.RunCode(a);
	}
}
