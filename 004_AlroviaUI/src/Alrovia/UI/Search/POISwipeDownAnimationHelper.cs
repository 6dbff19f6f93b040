/*
 * Slides an arrow element and a main element down together, so that only a 114-unit strip of the
 * main element stays visible, and slides them back up again. Dragging on the canvas moves both
 * transforms directly, and on release a threshold picks the hidden or the shown state. Tapping the
 * arrow toggles the state, and tapping bare canvas while shown hides the panel. Two reusable
 * storyboards run the slides, and each one's completion rotates the arrow (0 when shown, 180 when
 * hidden) and swaps the canvas background. The swipe distance is only recomputed on layout passes,
 * so it stays 0 until the first layout has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;


namespace Alrovia.UI.Search
{
    public class POISwipeDownAnimationHelper
    {
        #region Members

        /// <summary>
        /// Main element's ActualHeight minus _remainHeight, recomputed on every layout pass; for a
        /// height of 400 this is 286. It goes negative when the element is shorter than 114.
        /// </summary>
        private double _swipDistance;
        /// <summary>
        /// Height of the main element that stays visible once the panel is hidden.
        /// </summary>
        private const double _remainHeight = 114;
        /// <summary>
        /// Set at the start of each Play call and again on storyboard completion, so it reflects
        /// the latest target rather than a finished animation.
        /// </summary>
        private bool _isShowingState = true;
        private Canvas _mainCanvas;
        private FrameworkElement _firstUIElement;
        private FrameworkElement _secondUIElement;
        /// <summary>
        /// Its TranslateY is the reference position that the drag and Play methods read;
        /// _secondTransform is always moved by the same amounts, so the two stay equal.
        /// </summary>
        private CompositeTransform _firstTransform;
        private CompositeTransform _secondTransform;
        /// <summary>
        /// Replaced with a new animation on every slide completion.
        /// </summary>
        private DoubleAnimation _rotationAnimation;
        private Storyboard _swipShownStoryboard;
        private DoubleAnimation _firstShownTranslateY;
        private DoubleAnimation _secondShownTranslateY;
        private Storyboard _swipHiddenStoryboard;
        private DoubleAnimation _firstHiddenTranslateY;
        private DoubleAnimation _secondHiddenTranslateY;
        /// <summary>
        /// Assigned when the shown slide completes, so that the canvas is hit-testable again over
        /// its empty areas.
        /// </summary>
        private SolidColorBrush _transparentBrush = new SolidColorBrush(Colors.Transparent);
        private Duration _translateYDuration = new Duration(TimeSpan.FromMilliseconds(300));
        private Duration _rotationDuration = new Duration(TimeSpan.FromMilliseconds(300));

        /// <summary>
        /// All four events are raised with null EventArgs.
        /// </summary>
        public event EventHandler HiddenAnimationStarted;
        public event EventHandler ShownAnimationStarted;
        public event EventHandler HiddenCompleted;
        public event EventHandler ShownCompleted;

        #endregion

        #region Constructors

        /// <summary>
        /// Hooks the canvas and arrow events and replaces both elements' RenderTransform straight
        /// away, so any transform they had before is discarded; the panel starts out shown.
        /// </summary>
        public POISwipeDownAnimationHelper(Canvas mainCanvas, FrameworkElement arrowUIElement, FrameworkElement mainUIElement)
        {
            _mainCanvas = mainCanvas;
            _firstUIElement = arrowUIElement;
            _secondUIElement = mainUIElement;
            _isShowingState = true;

            InitializeAnimationHelper();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// The transforms must exist before the storyboards are built, because the storyboards
        /// target them; the From/To values set at this point use a _swipDistance of 0 and are
        /// overwritten by every Play call.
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

        /// <summary>
        /// LayoutUpdated fires often; re-centering the pivot on the arrow's middle makes the
        /// 180-degree rotation flip it in place.
        /// </summary>
        private void OnMainCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            _firstTransform.CenterX = _firstUIElement.ActualWidth / 2;
            _firstTransform.CenterY = _firstUIElement.ActualHeight / 2;
            _swipDistance = _secondUIElement.ActualHeight - _remainHeight;
        }

        /// <summary>
        /// Only taps that land on the canvas itself, not on a child, hide the panel; the tap is
        /// marked handled in every case.
        /// </summary>
        private void OnMainCanvas_Tap(object sender, GestureEventArgs e)
        {
            if (e.OriginalSource == _mainCanvas && IsShownState)
            {
                PlayHiddenStateAnimation();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Toggles between the states, choosing by the current state flag, so a tap during a slide
        /// reverses toward the other state.
        /// </summary>
        private void OnFirstUIElement_Tap(object sender, GestureEventArgs e)
        {
            if (IsShownState)
            {
                PlayHiddenStateAnimation();
            }
            else
            {
                PlayShownStateAnimation();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Builds the storyboard once and returns the cached instance on later calls.
        /// </summary>
        private Storyboard PrepareSwipShownStoryboard()
        {
            if (_swipShownStoryboard == null)
            {
                _swipShownStoryboard = new Storyboard();
                _swipShownStoryboard.Completed += OnShown_Completed;

                _firstShownTranslateY = new DoubleAnimation();
                _firstShownTranslateY.From = _swipDistance;
                _firstShownTranslateY.To = 0;
                _firstShownTranslateY.Duration = _translateYDuration;
                Storyboard.SetTarget(_firstShownTranslateY, _firstTransform);
                Storyboard.SetTargetProperty(_firstShownTranslateY, new PropertyPath("TranslateY"));
                _swipShownStoryboard.Children.Add(_firstShownTranslateY);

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

        private Storyboard PrepareSwipHiddenStoryboard()
        {
            if (_swipHiddenStoryboard == null)
            {
                _swipHiddenStoryboard = new Storyboard();
                _swipHiddenStoryboard.Completed += OnHidden_Completed;

                _firstHiddenTranslateY = new DoubleAnimation();
                _firstHiddenTranslateY.From = 0;
                _firstHiddenTranslateY.To = _swipDistance;
                _firstHiddenTranslateY.Duration = _translateYDuration;
                Storyboard.SetTarget(_firstHiddenTranslateY, _firstTransform);
                Storyboard.SetTargetProperty(_firstHiddenTranslateY, new PropertyPath("TranslateY"));
                _swipHiddenStoryboard.Children.Add(_firstHiddenTranslateY);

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

        /// <summary>
        /// Restores a hit-testable background, rotates the arrow back to 0 with a fresh storyboard,
        /// sets the shown state and raises ShownCompleted.
        /// </summary>
        private void OnShown_Completed(object sender, System.EventArgs e)
        {
            _mainCanvas.Background = _transparentBrush;     //Revert the background.
            Storyboard rotationStoryboard = new Storyboard();
            _rotationAnimation = new DoubleAnimation();
            _rotationAnimation.To = 0;
            _rotationAnimation.Duration = _rotationDuration;
            Storyboard.SetTarget(_rotationAnimation, _firstTransform);
            Storyboard.SetTargetProperty(_rotationAnimation, new PropertyPath("Rotation"));
            rotationStoryboard.Children.Add(_rotationAnimation);
            rotationStoryboard.Begin();
            _isShowingState = true;

            if (ShownCompleted != null)
            {
                ShownCompleted(this, null);
            }
        }

        private void OnHidden_Completed(object sender, System.EventArgs e)
        {
            _mainCanvas.Background = null;                  //Clear the background, then the image under it will enable to accept the click event. 
            Storyboard rotationStoryboard = new Storyboard();
            _rotationAnimation = new DoubleAnimation();
            // 180 degrees turns the arrow upside down to show the panel can be pulled back up.
            _rotationAnimation.To = 180;
            _rotationAnimation.Duration = _rotationDuration;
            Storyboard.SetTarget(_rotationAnimation, _firstTransform);
            Storyboard.SetTargetProperty(_rotationAnimation, new PropertyPath("Rotation"));
            rotationStoryboard.Children.Add(_rotationAnimation);
            rotationStoryboard.Begin();
            _isShowingState = false;

            if (HiddenCompleted != null)
            {
                HiddenCompleted(this, null);
            }
        }

        /// <summary>
        /// Starts from the arrow transform's current offset, so a release mid-drag continues from
        /// where the finger stopped; for example, at TranslateY 120 it animates 120 to 0 over 300
        /// ms. The same value drives both animations because the two transforms are kept equal.
        /// </summary>
        private void PlayShownStateAnimation()
        {
            if (ShownAnimationStarted != null)
            {
                ShownAnimationStarted(this, null);
            }

            double from = _firstTransform.TranslateY;
            double to = 0;

            _secondShownTranslateY.From = from;
            _secondShownTranslateY.To = to;

            _firstShownTranslateY.From = from;
            _firstShownTranslateY.To = to;

            _swipShownStoryboard.Begin();

            // The flag is set before the slide finishes, so taps and drags during the animation
            // already see the new state.
            _isShowingState = true;
        }

        /// <summary>
        /// Same as the shown path but toward _swipDistance; with a distance of 286 and an offset of
        /// 120, it animates 120 to 286.
        /// </summary>
        private void PlayHiddenStateAnimation()
        {
            if (HiddenAnimationStarted != null)
            {
                HiddenAnimationStarted(this, null);
            }

            double from = _firstTransform.TranslateY;
            double to = _swipDistance;

            _secondHiddenTranslateY.From = from;
            _secondHiddenTranslateY.To = to;

            _firstHiddenTranslateY.From = from;
            _firstHiddenTranslateY.To = to;

            _swipHiddenStoryboard.Begin();
            _isShowingState = false;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Records whether any delta actually moved the panel during the current gesture, so that a
        /// plain touch with no accepted movement triggers no animation on release.
        /// </summary>
        private bool _isMovingManipulation;

        private void OnMainCanvas_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            _isMovingManipulation = false;

            e.Handled = true;
        }

        private void OnMainCanvas_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // Proposed offset; it is applied only if it stays above 5 and at most _swipDistance
            // and the gesture did not start on the arrow. From 0, a first delta of 3 is rejected,
            // while a delta of 8 moves both elements to 8.
            double tempTranslateY = _firstTransform.TranslateY + e.DeltaManipulation.Translation.Y;

            if (tempTranslateY > 5 && tempTranslateY <= _swipDistance && e.OriginalSource != _firstUIElement)
            {
                _isMovingManipulation = true;
                _firstTransform.TranslateY += e.DeltaManipulation.Translation.Y;
                _secondTransform.TranslateY += e.DeltaManipulation.Translation.Y;
            }
            e.Handled = true;
        }

        /// <summary>
        /// From the shown state, the panel hides once dragged at least a third of the distance
        /// (with 286, about 95.3: at 100 it hides, at 60 it springs back). From the hidden state,
        /// pulling up by at least 5 (to 281 or less) shows it.
        /// </summary>
        private void OnMainCanvas_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (e.OriginalSource != _firstUIElement && _isMovingManipulation)
            {
                if (IsShownState)
                {
                    if (_firstTransform.TranslateY >= (_swipDistance / 3))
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
                    if (_firstTransform.TranslateY <= (_swipDistance - 5))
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

        #endregion

        #region Public Properties

        /// <summary>
        /// True once a shown slide has started, even before it finishes.
        /// </summary>
        public bool IsShownState
        {
            get { return _isShowingState; }
        }

        #endregion
    }
}
