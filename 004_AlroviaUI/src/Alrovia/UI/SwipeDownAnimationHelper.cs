/*
 * Slides an arrow element and a main element down together into a hidden state, where only a strip
 * of the main element stays visible, and back up into a shown state. Both elements get
 * CompositeTransforms whose TranslateY is driven by two storyboards. The storyboards are built
 * once, and their From and To values are rewritten just before each play so that motion starts
 * wherever the elements currently are. Tapping the arrow toggles the state, tapping empty canvas
 * hides, and dragging on the canvas moves both elements live before snapping to a state on
 * release. When a storyboard completes, the arrow rotates, the canvas background is swapped and
 * the completion event is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Alrovia.UI
{
    /// <summary>
    /// Wires itself to the canvas and arrow events in the constructor, so it needs no further calls
    /// to work; the Play methods can also be called directly.
    /// </summary>
    public class SwipeDownAnimationHelper
    {
        // The swip vertical distance between the top arrow state and the arrow at bottom boundary
        private double _swipDistance;
        //Main root canvas
        private Canvas _mainCanvas;
        // The UI element for swip down event
        private FrameworkElement _firstUIElement;
        // The UI which will be moved together with the first UI element during the movement
        private FrameworkElement _secondUIElement;
        // The height of the second UI element that stays visible in hidden state
        private double _remainHeight = 1;
        /// <summary>
        /// Starts true and records the target state: it flips as soon as an animation starts, not
        /// when it ends.
        /// </summary>
        private bool _isShowingState = true;
        // Transparent brush
        private SolidColorBrush _transparentBrush = new SolidColorBrush(Colors.Transparent);
        /// <summary>
        /// Carries both the arrow's vertical offset and its rotation; its rotation centre is kept
        /// at the arrow's middle on every layout pass.
        /// </summary>
        private CompositeTransform _firstTransform;
        // The transformation for second element transform
        private CompositeTransform _secondTransform;
        // Hidden and shown state Translation duration time
        private Duration _translateYDuration = new Duration(TimeSpan.FromMilliseconds(300));
        // Hidden and shown state Rotation duration time
        private Duration _rotationDuration = new Duration(TimeSpan.FromMilliseconds(300));
        // Rotation storyboard animation shared by shown and hidden
        private DoubleAnimation _rotationAnimation;
        // The shown state animation
        private Storyboard _swipShownStoryboard;

        /// <summary>
        /// Kept as fields so the Play methods can rewrite From and To before each Begin.
        /// </summary>
        private DoubleAnimation _firstShownTranslateY;
        private DoubleAnimation _secondShownTranslateY;

        // The hidden state animation
        private Storyboard _swipHiddenStoryboard;

        /// <summary>
        /// Kept as fields so PlayHiddenStateAnimation can rewrite From and To before each Begin.
        /// </summary>
        private DoubleAnimation _firstHiddenTranslateY;
        private DoubleAnimation _secondHiddenTranslateY;

        /// <summary>
        /// Uses the field default of 1 for the visible strip height.
        /// </summary>
        public SwipeDownAnimationHelper(Canvas mainCanvas, FrameworkElement arrowUIElement, FrameworkElement mainUIElement)
        {
            _mainCanvas = mainCanvas;
            _firstUIElement = arrowUIElement;
            _secondUIElement = mainUIElement;
            InitializeAnimationHelper();
        }

        public SwipeDownAnimationHelper(Canvas mainCanvas, FrameworkElement arrowUIElement, FrameworkElement mainUIElement, double remainHeight)
        {
            _mainCanvas = mainCanvas;
            _firstUIElement = arrowUIElement;
            _secondUIElement = mainUIElement;
            // Non-positive heights fall back to 1; for example 0 or -5 both become 1.
            _remainHeight = remainHeight > 0 ? remainHeight : 1;
            InitializeAnimationHelper();
        }

        /// <summary>
        /// The transforms must exist before the storyboards are prepared, because the animations
        /// target them. Any RenderTransform already on the two elements is replaced.
        /// </summary>
        private void InitializeAnimationHelper()
        {
            _mainCanvas.ManipulationStarted += OnMainCanvas_ManipulationStarted;
            _mainCanvas.ManipulationDelta += OnMainCanvas_ManipulationDelta;
            _mainCanvas.ManipulationCompleted += OnMainCanvas_ManipulationCompleted;
            _mainCanvas.Tap += OnMainCanvas_Tap;
            _mainCanvas.LayoutUpdated += OnMainCanvas_LayoutUpdated;


            _firstUIElement.Tap += OnFirstUIElement_Tap;

            _firstTransform = new CompositeTransform();
            _firstTransform.TranslateY = 0;
            _firstTransform.Rotation = 0;
            _secondTransform = new CompositeTransform();
            _firstUIElement.RenderTransform = _firstTransform;
            _secondUIElement.RenderTransform = _secondTransform;

            PrepareSwipShownStoryboard();
            PrepareSwipHiddenStoryboard();
        }

        void OnMainCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            _firstTransform.CenterX = _firstUIElement.ActualWidth / 2;
            _firstTransform.CenterY = _firstUIElement.ActualHeight / 2;
            // Recomputed on every layout pass, so the distance follows size changes; for example a
            // main element 400 high with a remaining strip of 1 gives 399. Before the first layout
            // pass ActualHeight is 0.
            _swipDistance = _secondUIElement.ActualHeight - _remainHeight;
        }

        // Add tap event on main canvas for hiden arrow
        void OnMainCanvas_Tap(object sender, GestureEventArgs e)
        {
            // Comparing OriginalSource to the canvas ignores taps that land on child elements, so
            // only taps on bare canvas hide the panel.
            if (e.OriginalSource == _mainCanvas && _isShowingState)
            {
                PlayHiddenStateAnimation();
            }
        }

        /// <summary>
        /// Toggles between the two states based on the current target state.
        /// </summary>
        private void OnFirstUIElement_Tap(object sender, GestureEventArgs e)
        {
            if (_isShowingState)
            {
                PlayHiddenStateAnimation();
            }
            else
            {
                PlayShownStateAnimation();
            }
        }

        /// <summary>
        /// Because the flag flips when an animation starts, this reports true during a show
        /// animation, before it has finished.
        /// </summary>
        public bool IsShown
        {
            get
            {
                return _isShowingState;
            }
        }

        #region Storyboard

        /// <summary>
        /// Load the storyboard for showned animation of the label and the view list
        /// </summary>
        /// <returns>The storyboard</returns>
        private Storyboard PrepareSwipShownStoryboard()
        {
            // The null check builds the storyboard only once; later calls return the same
            // instance.
            if (_swipShownStoryboard == null)
            {
                _swipShownStoryboard = new Storyboard();
                _swipShownStoryboard.Completed += OnShown_Completed;

                //First transform translate animation
                _firstShownTranslateY = new DoubleAnimation();
                // PlayShownStateAnimation rewrites From and To before each Begin, so the values
                // set here only hold until the first play.
                _firstShownTranslateY.From = _swipDistance;
                _firstShownTranslateY.To = 0;
                _firstShownTranslateY.Duration = _translateYDuration;

                Storyboard.SetTarget(_firstShownTranslateY, _firstTransform);
                Storyboard.SetTargetProperty(_firstShownTranslateY, new PropertyPath("TranslateY"));

                _swipShownStoryboard.Children.Add(_firstShownTranslateY);

                //Second transform translate animation
                _secondShownTranslateY = new DoubleAnimation();
                _secondShownTranslateY.From = _swipDistance;
                _secondShownTranslateY.To = 0;
                _secondShownTranslateY.Duration = _translateYDuration;

                Storyboard.SetTarget(_secondShownTranslateY, _secondTransform);
                Storyboard.SetTargetProperty(_secondShownTranslateY, new PropertyPath("TranslateY"));

                _swipShownStoryboard.Children.Add(_secondShownTranslateY);

            }

            return _swipShownStoryboard;
        }

        /// <summary>
        /// Load the storyboard for hidden animation of the label and the view list
        /// </summary>
        /// <returns>The storyboard</returns>
        private Storyboard PrepareSwipHiddenStoryboard()
        {
            if (_swipHiddenStoryboard == null)
            {
                _swipHiddenStoryboard = new Storyboard();
                _swipHiddenStoryboard.Completed += OnHidden_Completed;

                _firstHiddenTranslateY = new DoubleAnimation();
                _firstHiddenTranslateY.From = 0;
                // PlayHiddenStateAnimation overwrites this To with the current _swipDistance each
                // time it plays.
                _firstHiddenTranslateY.To = _swipDistance;
                _firstHiddenTranslateY.Duration = _translateYDuration;

                Storyboard.SetTarget(_firstHiddenTranslateY, _firstTransform);
                Storyboard.SetTargetProperty(_firstHiddenTranslateY, new PropertyPath("TranslateY"));

                _swipHiddenStoryboard.Children.Add(_firstHiddenTranslateY);

                //Second transform translate animation
                _secondHiddenTranslateY = new DoubleAnimation();
                _secondHiddenTranslateY.From = 0;
                _secondHiddenTranslateY.To = _swipDistance;
                _secondHiddenTranslateY.Duration = _translateYDuration;

                Storyboard.SetTarget(_secondHiddenTranslateY, _secondTransform);
                Storyboard.SetTargetProperty(_secondHiddenTranslateY, new PropertyPath("TranslateY"));

                _swipHiddenStoryboard.Children.Add(_secondHiddenTranslateY);

            }

            return _swipHiddenStoryboard;
        }

        private void OnShown_Completed(object sender, EventArgs e)
        {
            // A transparent brush, unlike a null background, makes the empty canvas area
            // hit-testable, so taps and drags on it reach the canvas handlers while shown.
            _mainCanvas.Background = _transparentBrush;
            Storyboard sb = new Storyboard();
            // Only To is set, so the rotation runs from the arrow's current angle back to 0.
            _rotationAnimation = new DoubleAnimation();
            _rotationAnimation.To = 0;
            _rotationAnimation.Duration = _rotationDuration;
            Storyboard.SetTarget(_rotationAnimation, _firstTransform);
            Storyboard.SetTargetProperty(_rotationAnimation, new PropertyPath("Rotation"));
            sb.Children.Add(_rotationAnimation);
            sb.Begin();
            // Already set when the animation started; it is set again here after completion.
            _isShowingState = true;

            if (ShownCompleted != null)
                ShownCompleted(this, null);
        }

        private void OnHidden_Completed(object sender, EventArgs e)
        {
            // With a null background the empty canvas area is no longer hit-tested while hidden.
            _mainCanvas.Background = null;
            Storyboard sb = new Storyboard();
            _rotationAnimation = new DoubleAnimation();
            // Turns the arrow upside down to mark the hidden state.
            _rotationAnimation.To = 180;
            _rotationAnimation.Duration = _rotationDuration;
            Storyboard.SetTarget(_rotationAnimation, _firstTransform);
            Storyboard.SetTargetProperty(_rotationAnimation, new PropertyPath("Rotation"));
            sb.Children.Add(_rotationAnimation);
            sb.Begin();
            _isShowingState = false;

            if (HiddenCompleted != null)
                HiddenCompleted(this, null);
        }
        #endregion

        #region Storyboard Animation Animations
        public void PlayShownStateAnimation()
        {
            if (ShownAnimationStarted != null)
                ShownAnimationStarted(this, null);

            // Starting from the arrow's current offset continues a drag smoothly; for example,
            // releasing at 120 animates both elements from 120 to 0.
            double fromValue = _firstTransform.TranslateY;
            double toValue = 0;
            _secondShownTranslateY.From = fromValue;
            _secondShownTranslateY.To = toValue;
            _firstShownTranslateY.From = fromValue;
            _firstShownTranslateY.To = toValue;
            _swipShownStoryboard.Begin();

            // Flipping here, rather than in OnShown_Completed, means a tap during the animation
            // already acts on the shown state.
            _isShowingState = true;
        }

        public void PlayHiddenStateAnimation()
        {
            if (HiddenAnimationStarted != null)
                HiddenAnimationStarted(this, null);

            double fromValue = _firstTransform.TranslateY;
            // Reads _swipDistance at play time, so it picks up the latest value from the layout
            // pass.
            double toValue = _swipDistance;
            _secondHiddenTranslateY.From = fromValue;
            _secondHiddenTranslateY.To = toValue;
            _firstHiddenTranslateY.From = fromValue;
            _firstHiddenTranslateY.To = toValue;
            _swipHiddenStoryboard.Begin();
            _isShowingState = false;
        }

        #endregion

        private bool _isMovingManipulation = false;
        private void OnMainCanvas_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // Reset for each gesture so a touch that never moves the panel does not trigger a snap
            // on release.
            _isMovingManipulation = false;
            e.Handled = true;
        }

        private void OnMainCanvas_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            double newPosY = _firstTransform.TranslateY + e.DeltaManipulation.Translation.Y;
            // The whole delta is dropped, not clamped, when the new offset would leave the range
            // above 5 up to _swipDistance. For example, from 0 a delta of +4 gives 4 and is
            // ignored, while +10 gives 10 and is applied. Drags that start on the arrow are also
            // ignored.
            if (newPosY > 5 && newPosY <= _swipDistance && e.OriginalSource != _firstUIElement)
            {
                _isMovingManipulation = true;
                // Both transforms receive the same delta so the two elements stay aligned.
                _firstTransform.TranslateY += e.DeltaManipulation.Translation.Y;
                _secondTransform.TranslateY += e.DeltaManipulation.Translation.Y;
            }
            e.Handled = true;
        }
        private void OnMainCanvas_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Only gestures that actually moved the panel snap; arrow gestures are left to the
            // arrow's tap handler.
            if (e.OriginalSource != _firstUIElement && _isMovingManipulation)
            {
                if (_isShowingState)
                {
                    // While shown, a drag of at least a third of the distance commits to hidden;
                    // for example, with a distance of 399 the threshold is 133.
                    if (_firstTransform.TranslateY >= _swipDistance / 3)
                    {
                        PlayHiddenStateAnimation();
                    }
                    else
                    {
                        PlayShownStateAnimation();
                    }
                }
                else
                {
                    // While hidden, any upward pull of more than 5 shows the panel; for example,
                    // with a distance of 399, an offset of 390 is at or below 394 and shows it.
                    if (_firstTransform.TranslateY <= _swipDistance - 5)
                    {
                        PlayShownStateAnimation();
                    }
                    else
                    {
                        PlayHiddenStateAnimation();
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Raised with null event args before the storyboard begins.
        /// </summary>
        public event EventHandler HiddenAnimationStarted;
        public event EventHandler ShownAnimationStarted;


        /// <summary>
        /// Raised with null event args after the translate storyboard finishes and the arrow
        /// rotation has started.
        /// </summary>
        public event EventHandler HiddenCompleted;
        public event EventHandler ShownCompleted;
    }
}
