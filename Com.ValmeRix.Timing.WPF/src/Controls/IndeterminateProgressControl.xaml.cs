/*
 * Draws a spinner of nine ellipses on a circle and turns it by stepping the RTFirstPoint rotation
 * angle on each DispatcherTimer tick. The timer exists only at run time. Loaded places the
 * ellipses, a visibility change starts or stops the timer, and Unloaded stops it. StartTimer adds
 * the Tick handler and StopTimer removes it, so alternating calls keep at most one subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.Controls
{
    public partial class IndeterminateProgressControl : UserControl
    {
        readonly DispatcherTimer _Timer;
        
        public IndeterminateProgressControl()
        {
            InitializeComponent();

            if (this.Is_Run_Time())
            {
                // At ContextIdle priority, ticks wait until higher-priority dispatcher work is
                // done. With a 75 ms interval and 36° per tick, one full turn takes ten ticks,
                // which is about 750 ms.
                _Timer = new DispatcherTimer(DispatcherPriority.ContextIdle, this.Dispatcher)
                {
                    Interval = new TimeSpan(0, 0, 0, 0, 75),
                };
            }
        }

        private void Handle_AnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle cycling within one turn, so 324 + 36 = 360 wraps back to
            // 0.
            RTFirstPoint.Angle = (RTFirstPoint.Angle + 36) % 360;
        }

        private void Handle_Loaded(object sender, RoutedEventArgs e)
        {
            // Each ellipse's angle is π plus its index times 2π/10, a 36° step that matches the
            // tick rotation. Nine ellipses fill nine of the ten slots. Item 0 gets sin π = 0 and
            // cos π = -1, so it sits at Left 50, Top 0.
            const double radians = Math.PI;
            SetEllipsePosition(EPFirstCircle, radians, 0, radians * 2.0 / 10);
            SetEllipsePosition(EPSecondCircle, radians, 1, radians * 2.0 / 10);
            SetEllipsePosition(EPThirdCircle, radians, 2, radians * 2.0 / 10);
            SetEllipsePosition(EPFourthCircle, radians, 3, radians * 2.0 / 10);
            SetEllipsePosition(EPFifthCircle, radians, 4, radians * 2.0 / 10);
            SetEllipsePosition(EPSixthCircle, radians, 5, radians * 2.0 / 10);
            SetEllipsePosition(EPSeventhCircle, radians, 6, radians * 2.0 / 10);
            SetEllipsePosition(EPEighthCircle, radians, 7, radians * 2.0 / 10);
            SetEllipsePosition(EPNinthCircle, radians, 8, radians * 2.0 / 10);

            if (this.Is_Design_Time())
            {
                for (int i = 1; i <= 10; i++)
                    Handle_AnimationTick(null, null);
            }
        }

        private void Handle_Unloaded(object sender, RoutedEventArgs e)
        {
            StopTimer();
        }

        private void Handle_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool visible = (bool)e.NewValue;
            // _Timer is only created at run time, so this return keeps StartTimer and StopTimer
            // away from the null field in the designer.
            if (this.Is_Design_Time())
                return;
            if (visible)
                StartTimer();
            else
                StopTimer();
        }

        private void StartTimer()
        {
            _Timer.Tick += Handle_AnimationTick;
            _Timer.Start();
        }

        private void StopTimer()
        {
            _Timer.Stop();
            _Timer.Tick -= Handle_AnimationTick;
        }

        private void SetEllipsePosition(Ellipse ellipse, double circleOffset, double itemNumber, double partialCircle)
        {
            // Left is 50 + 50·sin θ and Top is 50 + 50·cos θ, which puts each ellipse on a circle
            // of radius 50 centred on (50, 50). Item 5 has θ = 2π and lands at Left 50, Top 100.
            ellipse.SetValue(Canvas.LeftProperty, 50 + (Math.Sin(circleOffset + (itemNumber * partialCircle)) * 50));
            ellipse.SetValue(Canvas.TopProperty, 50 + (Math.Cos(circleOffset + (itemNumber * partialCircle)) * 50));
        }
    }
}
