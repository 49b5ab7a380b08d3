/*
 * Draws text with a drop shadow by stacking two bold labels in one grid cell, the back one offset
 * and painted with BackBrush and the front one painted with ForeBrush. The constructor binds both
 * labels to this control's Text and brushes, so setting those properties updates the labels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace WPFClasses
{
	public class WPFLabelWithShadow : Grid 
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(WPFLabelWithShadow), new PropertyMetadata(""));
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		/// <summary>
		/// The default brush instance is shared by every control that leaves this property unset.
		/// </summary>
		public static readonly DependencyProperty ForeBrushProperty =
			DependencyProperty.Register("ForeBrush", typeof(Brush), typeof(WPFLabelWithShadow),
			new PropertyMetadata(new SolidColorBrush(Colors.Blue)));
		public Brush ForeBrush
		{
			get { return (Brush)GetValue(ForeBrushProperty); }
			set { SetValue(ForeBrushProperty, value); }
		}
		public static readonly DependencyProperty BackBrushProperty =
			DependencyProperty.Register("BackBrush", typeof(Brush), typeof(WPFLabelWithShadow),
			new PropertyMetadata(new SolidColorBrush(Colors.Yellow)));
		public Brush BackBrush
		{
			get { return (Brush)GetValue(BackBrushProperty); }
			set { SetValue(BackBrushProperty, value); }
		}

		public DTOLabel FrontLabel = new DTOLabel() { FontWeight = FontWeights.Bold };
		/// <summary>
		/// Margin 1,1,-1,-1 shifts the shadow one unit right and down without changing its size, so
		/// it shows behind the front label's edges.
		/// </summary>
		public DTOLabel BackLabel = new DTOLabel() { FontWeight = FontWeights.Bold, Margin = new Thickness(1, 1, -1, -1) };

		public WPFLabelWithShadow()
		{
			// Added before FrontLabel so it is drawn underneath; reversing the order would cover
			// the text with its shadow.
			Children.Add(BackLabel);
			Children.Add(FrontLabel);
			BackLabel.SetBinding(ContentControl.ContentProperty,
				new Binding("Text") { Source = this });
			FrontLabel.SetBinding(ContentControl.ContentProperty,
				new Binding("Text") { Source = this });
			BackLabel.SetBinding(Control.ForegroundProperty,
				new Binding("BackBrush") { Source = this });
			FrontLabel.SetBinding(Control.ForegroundProperty,
				new Binding("ForeBrush") { Source = this });

		}
	}

}
