// Stands in for the CAD platform's spell check panel (Bentley.DgnPlatform.SpellCheckUI) that the text editor's
// spell check user interface (003) wraps: the word fields, the option values and the button events (the panel's
// own buttons, which raise them, are not part of the stand-in).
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
    }
}
