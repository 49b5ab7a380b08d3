using AzRepricingLib;
using DTOData;
using DTOSys;
using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using WPFClasses;
using static WPFClasses.dtowpf;
namespace ARP {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : DTOWindow {

		public string Config { get; set; }
		public MainWindow() {
			InitializeComponent();
			// Reads the application settings before anything else; on failure the window closes,
			// and returning early leaves the Loaded and Closing handlers unattached.
			var ai = new ArPAppIni() { InputKeyFunc = InputKey };
			if (!ai.ReadData()) {
				if (!string.IsNullOrWhiteSpace(ai.Message)) MessageBox.Show(ai.Message);
				Close();
				return;
			}
			dto.AI = ai;
			this.Loaded += (s, a) => {
				// Element 0 of the argument array is the program itself, so a config path can only
				// come from index 1.
				var CommandArgs = Environment.GetCommandLineArgs();
				var TheCommand = "";
				if (CommandArgs != null && CommandArgs.Count() > 1)
					TheCommand = CommandArgs[1];
				// A path that doesn't exist is reported and cleared, so the open-file dialog is
				// shown instead.
				if (!string.IsNullOrWhiteSpace(TheCommand) && !File.Exists(TheCommand)) {
					MessageBox.Show("File " + TheCommand + " not found!");
					TheCommand = "";
				}
				if (string.IsNullOrWhiteSpace(TheCommand)) {
					var dlg = new OpenFileDialog {
						Filter =
						"NorveLia Amazon-Repricing config (.dtoarp)|*.dtoarp|All Files (*.*)|*.*",
						FilterIndex = 1,
						Multiselect = false
					};
					// Cancelling the dialog shuts down the whole application, not just this
					// window.
					if (dlg.ShowDialog() != true) {
						Close();
						Application.Current.Shutdown();
						return;
					}
					TheCommand = dlg.FileName;
				}
				Config = TheCommand;
				XDocument thedata = null;
				try {
					// FileShare.Read lets other processes keep reading the file while it loads.
					using (var fs = new FileStream(TheCommand, FileMode.Open, FileAccess.Read, FileShare.Read)) {
						thedata = XDocument.Load(fs);
						fs.Close();
					}
				} catch (Exception ex) {
					MessageBox.Show("Couldn't load configuration from file " + TheCommand + " (" + ex.Message + ")");
					Close();
					Application.Current.Shutdown();
					return;
				}
				// The parsed XML root becomes the entity, and the document then gets both the file
				// name and the entity.
				var arp = new ArPEntity();
				arp.FromXElement(thedata.Root);
				Document.FileName = Config;
				Document.ArP = arp;
			};
			this.Closing += (s, a) => {
				// The close is cancelled whenever CheckChanges returns false.
				if (Document != null && !Document.CheckChanges()) a.Cancel = true;
			};
		}
	}
}
