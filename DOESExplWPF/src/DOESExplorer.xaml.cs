/*
 * Provides a WPF explorer for a Does script interpreter. It shows the interpreter's call stack in
 * a combo box, and for the selected stack level it lists that level's objects and functions in
 * grids. It can show a reflection tree of a chosen object's members, evaluate one expression, and
 * run, save, load or trace a script. DOESTrace hosts a second explorer on the same interpreter
 * inside a window laid out for stepping, and Step shows that window modally until a step button
 * hides it. DOESWPFConsole routes script output into a TextBlock. StackRefresh must run before
 * ObjectsRefresh and FunctionsRefresh, because both read Stack.SelectedIndex.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using DOES;
using System.Reflection;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.ComponentModel;

namespace DOESExplWPF
{
	/// <summary>
	/// Interaction logic for DOESExplorer.xaml
	/// </summary>
	public partial class DOESExplorer : UserControl
	{
		/// <summary>
		/// Interpreter whose stack, objects and functions are displayed; DOESTrace passes the same
		/// instance to its own explorer, so both views show one shared state.
		/// </summary>
		public Does oDoes;
		/// <summary>
		/// Step sets this to 0 before showing the window, CMStepO_Click sets it to 1 and
		/// CMStepI_Click sets it to 2; Step returns the value left here.
		/// </summary>
		public int Next_Step;
		public DOESExplorer():base()
		{
			oDoes = new Does();
			_DOESExplorer();
		}

		public DOESExplorer(Does _ds):base()
		{
			oDoes = _ds;
			_DOESExplorer();
		}
		/// <summary>
		/// Shared constructor body: it sets the defaults and calls Init before any refresh, then
		/// selects stack level 0 even though StackRefresh has just selected the top level.
		/// </summary>
		public void _DOESExplorer()
		{
			InitializeComponent();

			oDoes.PrivateFunctionsDefault = 100;
			oDoes.PrivateObjectsDefault = 300;
			oDoes.Init();

			StackRefresh();
			Stack.SelectedIndex = 0;
			ObjectsRefresh();
			FunctionsRefresh();
		}
		/// <summary>
		/// Used by DOESTrace: it skips the defaults and Init, so it shows the interpreter exactly
		/// as the running script left it.
		/// </summary>
		public DOESExplorer(bool _Trace, Does _ds)
		{
			oDoes = _ds;
			InitializeComponent();
			StackRefresh();
			Stack.SelectedIndex = 0;
			ObjectsRefresh();
			FunctionsRefresh();
		}
		public bool StackRefresh()
		{
			Stack.Items.Clear();
			// The bound is inclusive, so StackLevel 2 yields three items (0, 1 and 2), and the
			// last one is selected.
			for(int i=0; i <= oDoes.StackLevel; i++)
			{
				ComboBoxItem _item = new ComboBoxItem();
				TextBlock txt = new TextBlock();
				txt.Text = oDoes.Stack[i].Function;
				_item.Content = txt;
				Stack.Items.Add(_item);
			}
			Stack.SelectedIndex = oDoes.StackLevel;
			return true;
		}
		private string _GetType(object _Val)
		{
			if(_Val == null)
				return "null";

			return _Val.GetType().ToString();
		}
		private string _GetValue(object _Val)
		{
			if(_Val == null)
				return "null";

			return _Val.ToString();
		}
		public bool ObjectsRefresh()
		{
			// SelectedIndex is -1 when nothing is selected, which clears the grid.
			if(Stack.SelectedIndex < 0 || Stack.SelectedIndex >= Stack.Items.Count)
			{
				GObjects.ItemsSource = null;
				GObjects.AutoGenerateColumns = false;
				return true;
			}
			// Null table slots are skipped, and null objects show "null" as both type and value.
			// The query is deferred, so Count and ToList each enumerate the table.
			var _vars = from vars in oDoes.Stack[Stack.SelectedIndex].Objects.Table where vars != null select 
				new DOESNameTableElementShow { Name = vars.Name, Type = _GetType(vars.Object), Local = vars.Local, Value = _GetValue(vars.Object) };

			if(_vars.Count() > 0)
			{
				// Columns are generated from DOESNameTableElementShow's properties: Name, Type,
				// Local and Value.
				GObjects.AutoGenerateColumns = true;
				GObjects.ItemsSource = _vars.ToList();
			}
			else
			{
				GObjects.ItemsSource = null;
				GObjects.AutoGenerateColumns = false;
				return true;
			}
			return true;
		}
		public bool FunctionsRefresh()
		{
			// This also guards a null Functions table, so a stack level with no functions shows an
			// empty grid.
			if(Stack.SelectedIndex < 0 || Stack.SelectedIndex >= Stack.Items.Count || oDoes.Stack[Stack.SelectedIndex].Functions.Table == null)
			{
				GFunctions.ItemsSource = null;
				GFunctions.AutoGenerateColumns = false;
				return true;
			}
			// Every non-null table object is cast to DOESFunction to get its parameter string.
			var _funcs = from func in oDoes.Stack[Stack.SelectedIndex].Functions.Table where func != null select new DOESFuncTableElementShow{ Name = func.Name, Args = ((DOESFunction)func.Object).GetParmStr()};

			if(_funcs.Count() > 0)
			{
				GFunctions.AutoGenerateColumns = true;
				GFunctions.ItemsSource = _funcs.ToList();
			}
			else
			{
				GFunctions.ItemsSource = null;
				GFunctions.AutoGenerateColumns = false;
				return true;
			}
			return true;
		}
		/// <summary>
		/// Builds a tree of an object's fields and properties by reflection and recurses into each
		/// non-null value. The seen set compares by reference.
		/// </summary>
		private void ObjectMembers(TreeViewItem _pitem, object _obj, HashSet<object> _seen = null)
		{
			// Objects already shown are not expanded again, so members that refer back do not
			// recurse without end.
			(_seen = _seen ?? new HashSet<object>(ReferenceEqualityComparer.Instance)).Add(_obj);
			foreach(MemberInfo info in _obj.GetType().GetMembers())
			{
				if(info.MemberType != MemberTypes.Field && info.MemberType != MemberTypes.Property)
				{
					continue;
				}
				object val;
				try
				{
					// Properties that cannot be read this way, such as indexers or getters that
					// throw, raise an exception and are skipped.
					val = _obj.GetType().InvokeMember(info.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField | System.Reflection.BindingFlags.GetProperty, null,_obj, null);
				}
				catch(Exception e)
				{
					e.ToString();
					continue;
				}
				// Skips values of the owner's own type. For example, an int's static MaxValue and
				// MinValue are ints, so they are dropped rather than expanded forever.
				if(val != null && val.GetType() == _obj.GetType())
				{
					continue;
				}
				TreeViewItem _item = new TreeViewItem();
				_item.Header = info.Name + " = " + (val == null ? "null" : val.ToString());
				_pitem.Items.Add(_item);
				_pitem.IsExpanded = true;
				if(val != null && !_seen.Contains(val))
				{
					ObjectMembers(_item, val, _seen);
				}
			}
		}

		/// <summary>
		/// Declares a new object at the selected stack level. An empty name cancels. An empty type
		/// declares the name with a null value. If New or Declare fails, nothing is refreshed.
		/// </summary>
		private void NewObject_Click(object sender, RoutedEventArgs e)
		{
			if(Stack.SelectedIndex < 0 || Stack.SelectedIndex >= Stack.Items.Count )
				return;

			NewObj _nObj = new NewObj();
			_nObj.ShowDialog();
			if(_nObj._Name == "")
				return;

			object _val = null;
			if(_nObj._Type.Trim() != "" )
			{
				_val = oDoes.New(_nObj._Type);
				if(_val == null)
				{
					return;
				}
			}

			if(oDoes.Declare(_nObj._Name, _val,Stack.SelectedIndex) == false)
			{
				return;
			}

			ObjectsRefresh();
		}

		private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Returns when the event fires before these named elements exist.
			if(EGrid == null || OGrid == null)
				return;
			OGrid.Visibility = Visibility.Hidden;
			FGrid.Visibility = Visibility.Hidden;
			EGrid.Visibility = Visibility.Hidden;
			SGrid.Visibility = Visibility.Hidden;
			// Matches the selected item's Name without regard to case. An unknown name leaves all
			// four panels hidden.
			switch(((TreeViewItem)Tree.SelectedItem).Name.Trim().ToUpper())
			{
				case "IOBJECTS":
					OGrid.Visibility = Visibility.Visible;
					break;

				case "IFUNCTIONS":
					FGrid.Visibility = Visibility.Visible;
					break;

				case "IEXPRESSION":
					EGrid.Visibility = Visibility.Visible;
					break;

				case "ISCRIPT":
					SGrid.Visibility = Visibility.Visible;
					break;

				default:
					break;
			}
		}
		private void CMEval_Click(object sender, RoutedEventArgs e)
		{
			// The flag is cleared first, so after DoCmd it shows whether this one command changed
			// objects, and only then is the objects grid reloaded.
			oDoes.ObjectsWasChanged = false;

			// CR and LF become spaces, so "a\r\nb" is sent as "a  b", a single line.
			if(Expr.Text.Replace((Char)0x0D,(Char)0x20).Replace((Char)0x0A,(Char)0x20).Trim() == "")
				return;

			object _val = oDoes.DoCmd(Expr.Text.Replace((Char)0x0D,(Char)0x20).Replace((Char)0x0A,(Char)0x20).Trim());

			// A separator is added only when the console already has text.
			if(EConsole.Text.Trim() != "")
				EConsole.Text += "\r\n";
			if(oDoes.ErrorCode != 0)
			{
				EConsole.Text += oDoes.ErrorMessage;
			}
			else
			{
				if(_val == null)
					EConsole.Text += "null";
				else
					EConsole.Text += _val.ToString();
			}

			if(oDoes.ObjectsWasChanged == true)
			{
				ObjectsRefresh();
			}

			EScroll.ScrollToEnd();
			return;
		}

		private void CMExec_Click(object sender, RoutedEventArgs e)
		{
			SConsole.Text = "";
			DateTime _t = DateTime.Now;

			oDoes.ObjectsWasChanged = false;
			if(Script.Text.Trim() == "")
				return;

			// The console is attached only while Execute runs, so script output lands in SConsole.
			oDoes.Console = new DOESWPFConsole(SConsole);
			Object _val = oDoes.Execute(Script.Text);
			oDoes.Console = null;
			if(SConsole.Text.Trim() != "")
				SConsole.Text += "\r\n";
			if(oDoes.ErrorCode != 0)
			{
				SConsole.Text += oDoes.ErrorMessage + " (Line: " + oDoes.ErrorLine.ToString() + ")";
			}
			else
			{
				if(_val == null)
					SConsole.Text += "null";
				else
					SConsole.Text += _val.ToString();
			}

			ObjectsRefresh();
			FunctionsRefresh();

			// Appends the elapsed TimeSpan in its default hh:mm:ss.fffffff form.
			SConsole.Text += "\r\n" + (DateTime.Now - _t).ToString() + " sec";

			SRScroll.ScrollToEnd();

			return;
		}

		private void CMSave_Click(object sender, RoutedEventArgs e)
		{
			if(Script.Text.Replace((Char)0x0D,(Char)0x20).Replace((Char)0x0A,(Char)0x20).Trim() == "" )
				return;

			SaveFileDialog dlg = new SaveFileDialog();
			dlg.FileName = "Script";
			dlg.DefaultExt = ".does";
			dlg.Filter = "DOES script (.does)|*.does";
			if(dlg.ShowDialog() == true)
			{
				// File.CreateText overwrites any existing file of that name.
				StreamWriter file = File.CreateText(dlg.FileName);
				if(file == null)
				{
					return;
				}
				file.Write(Script.Text);
				file.Close();
			}
		}

		private void CMOpen_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.FileName = "Script";
			dlg.DefaultExt = ".does";
			dlg.Filter = "DOES script (.does)|*.does";
			if(dlg.ShowDialog() == true)
			{
				StreamReader file = File.OpenText(dlg.FileName);
				if(file == null)
				{
					return;
				}
				Script.Text = file.ReadToEnd();
				file.Close();
			}
		}

		/// <summary>
		/// Runs the script with a DOESTrace window attached. Its console writes to the trace
		/// window's SConsole, while the final result or error goes to this explorer's SConsole.
		/// DoClose is set before Close, so the Closing handler lets the window really close.
		/// </summary>
		private void CMTrace_Click(object sender, RoutedEventArgs e)
		{
			if(Script.Text.Trim() == "")
				return;

			SConsole.Text = "";
			oDoes.Trace = new DOESTrace(Script.Text,oDoes);
			oDoes.ObjectsWasChanged = false;
			oDoes.Console = new DOESWPFConsole(((DOESTrace)oDoes.Trace).Explorer.SConsole);
			Object _val = oDoes.Execute(Script.Text);
			oDoes.Console = null;
			if(SConsole.Text.Trim() != "")
				SConsole.Text += "\r\n";
			if(oDoes.ErrorCode != 0)
			{
				SConsole.Text += oDoes.ErrorMessage + " (Line: " + oDoes.ErrorLine.ToString() + ")";
			}
			else
			{
				if(_val == null)
					SConsole.Text += "null";
				else
					SConsole.Text += _val.ToString();
			}

			ObjectsRefresh();
			FunctionsRefresh();

			SRScroll.ScrollToEnd();

			((DOESTrace)oDoes.Trace).DoClose = true;
			((DOESTrace)oDoes.Trace).Close();
			oDoes.Trace = null;
			return;
		}

		private void CMStepO_Click(object sender, RoutedEventArgs e)
		{
			// Hide ends the ShowDialog call in DOESTrace.Step, which then returns this value. The
			// cast chain expects the control to sit in a Grid whose parent is a Window, as in
			// DOESTrace's MGrid.
			Next_Step = 1;
			Script.Focus();
			((Window)((Grid)Parent).Parent).Hide();
		}

		private void CMStepI_Click(object sender, RoutedEventArgs e)
		{
			Next_Step = 2;
			Script.Focus();
			((Window)((Grid)Parent).Parent).Hide();
		}

		private void GObjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if(Stack.SelectedIndex < 0 || Stack.SelectedIndex >= Stack.Items.Count)
				return;

			if(e.AddedItems == null || e.AddedItems.Count == 0)
				return;

			// The row's Name is resolved through Find to an index in the selected level's objects
			// table.
			Object _obj = oDoes.Stack[Stack.SelectedIndex].Objects.Table[oDoes.Stack[Stack.SelectedIndex].Objects.Find(((DOESNameTableElementShow)e.AddedItems[0]).Name)].Object;
			_ShowObjectMembers(_obj,((DOESNameTableElementShow)e.AddedItems[0]).Name);
		}
		private void _ShowObjectMembers(object _obj,string _Name)
		{
			TObject.Items.Clear();
			// A null object is shown as a plain string item with no members.
			if(_obj == null)
			{
				TObject.Items.Add(_Name + " = null");
				return;
			}

			TreeViewItem _item = new TreeViewItem();
			_item.Header = _Name + " = " + _obj.ToString();
			TObject.Items.Add(_item);

			ObjectMembers((TreeViewItem)TObject.Items[0], _obj);
		}

		private void GFunctions_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if(Stack.SelectedIndex < 0 || Stack.SelectedIndex >= Stack.Items.Count)
				return;

			if(e.AddedItems == null || e.AddedItems.Count == 0)
				return;

			DOESFunction _func = (DOESFunction)oDoes.Stack[Stack.SelectedIndex].Functions.Table[oDoes.Stack[Stack.SelectedIndex].Functions.Find(((DOESFuncTableElementShow)e.AddedItems[0]).Name)].Object;
			// Shows the selected function's source code.
			FCode.Text = _func.Code;
		}

		private void PurgeObjects_Click(object sender, RoutedEventArgs e)
		{
			// Acts on whichever stack level is currently chosen in the Stack combo box.
			oDoes.Stack[Stack.SelectedIndex].Objects.Purge();
		}
	}
	/// <summary>
	/// Row model for GObjects; each property becomes a generated column.
	/// </summary>
	public class DOESNameTableElementShow
	{
		public string Name { get; set; }
		public string Type { get; set; }
		public bool Local { get; set; }
		public string Value { get; set; }
   	}
	/// <summary>
	/// Row model for GFunctions; Args holds the text from GetParmStr.
	/// </summary>
	public class DOESFuncTableElementShow
	{
		public string Name { get; set; }
		public string Args { get; set; }
	}

	/// <summary>
	/// Trace window. Closing it only hides it until DoClose is set, so Step can show it again for
	/// each statement.
	/// </summary>
	public class DOESTrace:Window,IDOESTrace,IDisposable
	{
		public DOESExplorer Explorer;
		public bool DoClose;
		public Grid MGrid = new Grid();

	    #region Constructor
		public DOESTrace(string Prg,Does _ds):base()
		{
			Explorer = new DOESExplorer(true,_ds);
			MGrid.Children.Add(Explorer);
			Content = MGrid;
			Explorer.Script.Text = Prg;
			Explorer.CMExec.IsEnabled = false;
			Explorer.CMOpen.IsEnabled = false;
			Explorer.CMSave.IsEnabled = false;
			Explorer.CMTrace.IsEnabled = false;
			Explorer.CMStepI.Visibility = Visibility.Visible;
			Explorer.CMStepO.Visibility = Visibility.Visible;
			Explorer.Script.IsReadOnlyCaretVisible = true;
			Explorer.Tree.Visibility = Visibility.Hidden;

			// The tree column shrinks to 1 pixel and two rows of at least 200 are added. OGrid
			// moves to row 2 and EGrid to row 3, so objects and expressions show together with the
			// script instead of one at a time.
			Explorer.MainGrid.ColumnDefinitions[0].Width = new GridLength(1);
			RowDefinition rDef = new RowDefinition();
			rDef.MinHeight = 200;
			Explorer.MainGrid.RowDefinitions.Add(rDef);
			rDef = new RowDefinition();
			rDef.MinHeight = 200;
			Explorer.MainGrid.RowDefinitions.Add(rDef);
			Grid.SetRow(Explorer.OGrid,2);
			Grid.SetRow(Explorer.EGrid,3);
			Explorer.OGrid.Visibility = Visibility.Visible;
			Explorer.FGrid.Visibility = Visibility.Hidden;
			Explorer.EGrid.Visibility = Visibility.Visible;
			Explorer.SGrid.Visibility = Visibility.Visible;
			Explorer.SSpn.Background = new SolidColorBrush(Color.FromArgb(0xFF,0xDC,0xFF,0xFF));
			Explorer.OSpn.Background = new SolidColorBrush(Color.FromArgb(0xFF,0xDC,0xFF,0xFF));
			Explorer.ESpn.Background = new SolidColorBrush(Color.FromArgb(0xFF,0xDC,0xFF,0xFF));
			MinHeight = 800;
			Title = "Trace";
			Closing += new System.ComponentModel.CancelEventHandler(DOESTrace_Closing);
		}
		#endregion

	    #region Dispose
		/// <summary>
		/// Detaches the console and trace from the interpreter. DoClose is set on whichever trace
		/// object the interpreter holds before this window is closed.
		/// </summary>
		public void Dispose()
		{
			if(Explorer != null &&
				Explorer.oDoes != null)
			{
				Explorer.oDoes.Console = null;
				if(Explorer.oDoes.Trace != null)
					((DOESTrace)Explorer.oDoes.Trace).DoClose = true;
				Explorer.oDoes.Trace = null;
			}
			Explorer = null;
			Close();
		}
        #endregion

		/// <summary>
		/// Highlights the statement that starts at character i and ends where EndLine says,
		/// refreshes all views, and blocks in ShowDialog. The return value is 0 if the window was
		/// closed, or 1 or 2 if a step button was pressed.
		/// </summary>
		public int Step(string Prg, int i)
		{

			Explorer.Script.Text = Prg;

			// Prg is passed by ref, so EndLine may change it; the script box already holds the
			// text as it was received.
			int _NewPos = Explorer.oDoes.EndLine(ref Prg,i);

			Explorer.ObjectsRefresh();
			Explorer.Script.SelectionStart = i;
			Explorer.Script.SelectionLength = _NewPos - i;
			Explorer.Script.Select(i,_NewPos - i);
			Explorer.IScript.IsSelected = true;

			Explorer.Script.Focus();
			Explorer.Next_Step = 0;
			Explorer.OGrid.Visibility = Visibility.Visible;
			Explorer.EGrid.Visibility = Visibility.Visible;
			Explorer.SGrid.Visibility = Visibility.Visible;
			Explorer.SScroll.ScrollToVerticalOffset(Explorer.Script.ActualHeight * Explorer.Script.GetLineIndexFromCharacterIndex(i) / Explorer.Script.LineCount);
			Explorer.StackRefresh();
			Explorer.Stack.SelectedIndex = Explorer.oDoes.StackLevel;
			Explorer.ObjectsRefresh();
			Explorer.FunctionsRefresh();
			ShowDialog();
			return Explorer.Next_Step;
		}

		private void DOESTrace_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Unless DoClose is set, closing becomes a hide, which ends ShowDialog in Step with
			// Next_Step still 0.
			if(DoClose == false)
			{
				Hide();
				e.Cancel = true;
			}
		}
	}
	public class DOESWPFConsole : IDOESConsole
	{
		TextBlock _console;
		public DOESWPFConsole(TextBlock _cons)
		{
			_console = _cons;
		}
		/// <summary>
		/// Puts each write on its own line. The cast requires the TextBlock's direct parent to be a
		/// ScrollViewer.
		/// </summary>
		public void Write(string _val)
		{
			if(_console.Text.Trim() != "")
			{
				_console.Text += "\r\n";
			}
			_console.Text += _val.ToString();

			((ScrollViewer)_console.Parent).ScrollToEnd();
		}
	}
} // namespace DOESExplWPF
