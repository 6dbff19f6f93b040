/*
 * A content control that scrolls its content leftward when the content is wider than the control.
 * It does this by animating Canvas.Left of the template part named Content inside the
 * MarqueeCanvas part. Loading, resizing and every layout pass all call RestartAnimation. That
 * method recomputes the scroll distance and restarts the storyboard only when the distance
 * changes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Alrovia.UI.Controls
{
    public class Marquee : ContentControl
    {
        private FrameworkElement _contentPresenter;
        private Canvas _canvas;
        private double _leftPosition;
        private Storyboard _storyBoard = new Storyboard();
        private DoubleAnimation _doubleAnimation = new DoubleAnimation();
        /// <summary>
        /// Scroll speed in units per second: the animation's duration is its distance divided by
        /// this value.
        /// </summary>
        private double _stepLength = 10;

        public Marquee()
        {
            this.DefaultStyleKey = typeof(Marquee);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this._contentPresenter = base.GetTemplateChild("Content") as FrameworkElement;
            this._canvas = base.GetTemplateChild("MarqueeCanvas") as Canvas;
            this.Loaded += new RoutedEventHandler(Marquee_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(Marquee_SizeChanged);
            this.LayoutUpdated += new EventHandler(Marquee_LayoutUpdated);
        }

        void Marquee_LayoutUpdated(object sender, EventArgs e)
        {
            this.RestartAnimation();
        }

        void Marquee_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RectangleGeometry mask = new RectangleGeometry();
            mask.Rect = new Rect(new Point(0, 0), new Size(this.ActualWidth, this.ActualHeight));
            // The clip matches the control's current size, so content scrolled outside the control
            // is not drawn.
            this._canvas.Clip = mask;
            this.RestartAnimation();
        }

        void Marquee_Loaded(object sender, RoutedEventArgs e)
        {
            this.RestartAnimation();
        }

        private static void ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Marquee marquee = sender as Marquee;
            marquee.RestartAnimation();
        }

        private void RestartAnimation()
        {
            // Without the Content template part, no animation is set up.
            if (this._contentPresenter != null)
            {
                double? previousTo = this._doubleAnimation.To;
                this._doubleAnimation.From = 0;
                // The 20 extra units scroll the content's right end past the control's edge. With
                // width 400 and content 500, 400 − 500 − 20 = −120, so Left animates from 0 to
                // −120 over 12 seconds, then jumps back and repeats forever. A result of 0 or more
                // means no scrolling (To = 0).
                this._leftPosition = this.ActualWidth - this._contentPresenter.ActualWidth - 20;
                this._doubleAnimation.To = this._leftPosition < 0 ? this._leftPosition : 0;
                this._doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
                if (this._doubleAnimation.To != null)
                {
                    this._doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(Math.Abs(this._doubleAnimation.To.Value) / this._stepLength));
                }

                // The animation is attached and started once. Later calls restart it only when To
                // has changed, since LayoutUpdated fires often and restarting each time would keep
                // resetting the scroll.
                if (this._storyBoard.Children.Count == 0)
                {
                    this._storyBoard.Children.Add(this._doubleAnimation);
                    Storyboard.SetTargetProperty(this._doubleAnimation, new PropertyPath("(Canvas.Left)"));
                    Storyboard.SetTarget(this._doubleAnimation, this._contentPresenter);
                    this._storyBoard.Begin();
                }
                else if (previousTo != this._doubleAnimation.To)
                {
                    this._storyBoard.Begin();
                }
            }
        }
    }
}
