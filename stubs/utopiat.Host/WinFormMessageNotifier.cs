// Stand-in for the Produire runtime (utopiat.Host), the maker's product: shows the engine's messages in a message box. See README.
using System.Windows.Forms;

namespace Produire.CoreLibrary {
	public class WinFormMessageNotifier : IMessageNotifier {
		public void Show(string text, string caption) {
			MessageBox.Show(text, caption);
		}
	}
}
