// Stands in for the CAD platform's spell check panel (Bentley.DgnPlatform.SpellCheckUI) that the text editor's
// spell check user interface (003) wraps: the word fields, the option values and the button events.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bentley.DgnPlatform.SpellCheckUI
{
    public class SpellCheckUserControl : UserControl
    {
        public static readonly DependencyProperty NewWordProperty =
            DependencyProperty.Register ("NewWord", typeof (string), typeof (SpellCheckUserControl), new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty BadWordProperty =
            DependencyProperty.Register ("BadWord", typeof (string), typeof (SpellCheckUserControl), new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty SuggestedWordsProperty =
            DependencyProperty.Register ("SuggestedWords", typeof (IEnumerable<string>), typeof (SpellCheckUserControl), new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string NewWord
        {
            get { return (string) GetValue (NewWordProperty); }
            set { SetValue (NewWordProperty, value); }
        }

        public string BadWord
        {
            get { return (string) GetValue (BadWordProperty); }
            set { SetValue (BadWordProperty, value); }
        }

        public IEnumerable<string> SuggestedWords
        {
            get { return (IEnumerable<string>) GetValue (SuggestedWordsProperty); }
            set { SetValue (SuggestedWordsProperty, value); }
        }

        public bool ShowOptions { get; set; }
        public bool RotationEnabled { get; set; }
        public bool AnimationEnabled { get; set; }
        public int ZoomFactor { get; set; } = 100;
        public int MaxZoom { get; set; } = 400;
        public int MinZoom { get; set; } = 25;
        public bool UserDictionariesEnabled { get; set; }

        public event RoutedEventHandler AddWord;
        public event RoutedEventHandler IgnoreWord;
        public event RoutedEventHandler IgnoreAll;
        public event RoutedEventHandler ChangeWord;
        public event RoutedEventHandler ChangeAll;
        public event RoutedEventHandler ManageDictionaries;
        public event RoutedEventHandler WindowWillClose;
        public event MouseButtonEventHandler SuggestedWordsDoubleClick;

        /// <summary>Raises the event of the button the user pressed.</summary>
        protected void RaiseButton (string name)
        {
            RoutedEventHandler handler = null;
            switch (name)
            {
                case "AddWord":             handler = AddWord; break;
                case "IgnoreWord":          handler = IgnoreWord; break;
                case "IgnoreAll":           handler = IgnoreAll; break;
                case "ChangeWord":          handler = ChangeWord; break;
                case "ChangeAll":           handler = ChangeAll; break;
                case "ManageDictionaries":  handler = ManageDictionaries; break;
                case "WindowWillClose":     handler = WindowWillClose; break;
            }
            handler?.Invoke (this, new RoutedEventArgs ());
        }

        protected void RaiseSuggestedWordsDoubleClick (MouseButtonEventArgs args)
        {
            SuggestedWordsDoubleClick?.Invoke (this, args);
        }
    }
}
