// Stand-in for System.Windows.Controls.TextBlock, TextBox, PasswordBox and System.Windows.Documents
// (Run, LineBreak, inline collections): they hold their text; typing (the shell setting Text)
// raises TextChanged.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    [ContentProperty("Inlines")]
    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock), null);

        private readonly InlineCollection _inlines = new InlineCollection();

        public TextBlock()
        {
            _inlines.Changed = () => Text = _inlines.Text;
        }

        /// <summary>The text shown; when it is made of inlines (runs and line breaks), their text.</summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value ?? string.Empty); }
        }

        public InlineCollection Inlines { get { return _inlines; } }

        /// <summary>A text set becomes the inlines' one run, as on the phone: inlines added after it follow it.</summary>
        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != TextProperty || (string)e.NewValue == _inlines.Text) return;
            var changed = _inlines.Changed;
            _inlines.Changed = null;
            _inlines.Clear();
            _inlines.Add(new Run { Text = (string)e.NewValue });
            _inlines.Changed = changed;
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public double FontSize { get; set; } = 20.0;
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; }
        public FontStretch FontStretch { get; set; }
        public TextWrapping TextWrapping { get; set; } = TextWrapping.NoWrap;
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Left;
        public TextTrimming TextTrimming { get; set; }
        public TextDecorationCollection TextDecorations { get; set; }
        public double LineHeight { get; set; }
        public LineStackingStrategy LineStackingStrategy { get; set; }
        public Thickness Padding { get; set; }
        /// <summary>
        /// Always 0 in this stub, whereas the platform's TextBlock reports the offset of the first
        /// line's baseline from its laid-out text.
        /// </summary>
        public double BaselineOffset { get { return 0; } }
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));

        /// <summary>The text typed; setting it raises TextChanged on the UI thread, as the phone does.</summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value ?? string.Empty); }
        }

        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        public string SelectedText
        {
            get { return Text.Substring(Math.Min(SelectionStart, Text.Length), Math.Min(SelectionLength, Math.Max(0, Text.Length - SelectionStart))); }
        }
        public int MaxLength { get; set; }
        public bool IsReadOnly { get; set; }
        public bool AcceptsReturn { get; set; }
        public TextWrapping TextWrapping { get; set; } = TextWrapping.NoWrap;
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Left;
        public InputScope InputScope { get; set; }
        public Brush SelectionBackground { get; set; }
        public Brush SelectionForeground { get; set; }
        public Brush CaretBrush { get; set; }
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        public event TextChangedEventHandler TextChanged;
        public event RoutedEventHandler SelectionChanged;

        private bool _isTextChangedPending;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextProperty)
            {
                if (SelectionStart > Text.Length) SelectionStart = Text.Length;
                // changes made before TextChanged is raised are told once, with the text they left
                if (_isTextChangedPending) return;
                _isTextChangedPending = true;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    _isTextChangedPending = false;
                    if (TextChanged != null) TextChanged(this, new TextChangedEventArgs { OriginalSource = this });
                }));
            }
        }

        public void Select(int start, int length)
        {
            SelectionStart = start;
            SelectionLength = length;
            if (SelectionChanged != null) SelectionChanged(this, new RoutedEventArgs { OriginalSource = this });
        }

        public void SelectAll()
        {
            Select(0, Text.Length);
        }

        public Rect GetRectFromCharacterIndex(int charIndex)
        {
            // Always an empty Rect in this stub, since nothing is laid out; the platform's TextBox
            // returns the rectangle around the character at that index.
            return new Rect();
        }
    }

    public sealed class PasswordBox : Control
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty));

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value ?? string.Empty); }
        }

        public char PasswordChar { get; set; } = '\u25CF';
        public int MaxLength { get; set; }

        public event RoutedEventHandler PasswordChanged;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == PasswordProperty && PasswordChanged != null) PasswordChanged(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>
        /// Selects nothing in this stub, unlike the platform's PasswordBox, which selects all the
        /// characters typed.
        /// </summary>
        public void SelectAll() { }
    }
}

namespace System.Windows.Documents
{
    public abstract class TextElement : DependencyObject
    {
        /// <summary>
        /// These are plain properties with fixed defaults in this stub, so a run does not take its
        /// font or foreground from the text block holding it as it does on the phone.
        /// </summary>
        public double FontSize { get; set; } = 20.0;
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; }
        public Brush Foreground { get; set; }
        public string Name { get; set; }
    }

    public abstract class Inline : TextElement
    {
        public TextDecorationCollection TextDecorations { get; set; }

        /// <summary>The inlines holding this one (told when its text changes).</summary>
        internal InlineCollection Owner;

        internal abstract string PlainText { get; }
    }

    [ContentProperty("Text")]
    public sealed class Run : Inline
    {
        public Run() { }

        private string _text;

        /// <summary>The run's text; a change shows in the text block holding it.</summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (Owner != null && Owner.Changed != null) Owner.Changed();
            }
        }

        internal override string PlainText { get { return Text ?? string.Empty; } }
    }

    public sealed class LineBreak : Inline
    {
        internal override string PlainText { get { return "\n"; } }
    }

    [ContentProperty("Inlines")]
    public class Span : Inline
    {
        public InlineCollection Inlines { get; private set; } = new InlineCollection();

        internal override string PlainText { get { return Inlines.Text; } }
    }

    public sealed class Bold : Span { }
    public sealed class Italic : Span { }
    public sealed class Underline : Span { }

    public sealed class Hyperlink : Span
    {
        public Uri NavigateUri { get; set; }
        public string TargetName { get; set; }
        public event RoutedEventHandler Click;
    }

    public sealed class InlineCollection : Collection<Inline>
    {
        internal Action Changed;

        internal string Text { get { return string.Concat(this.Select(i => i.PlainText)); } }

        protected override void InsertItem(int index, Inline item) { base.InsertItem(index, item); item.Owner = this; if (Changed != null) Changed(); }
        protected override void SetItem(int index, Inline item) { base.SetItem(index, item); item.Owner = this; if (Changed != null) Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); if (Changed != null) Changed(); }
        protected override void ClearItems() { base.ClearItems(); if (Changed != null) Changed(); }
    }
}
