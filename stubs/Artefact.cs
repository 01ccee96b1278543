// Stand-in for Artefact Animator (not served here): AddEase eases a dependency property from its current value to the
// target over the given seconds, a step each frame of the target's Dispatcher. A new ease of the same property takes
// over from the one still running.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace Artefact.Animation
{
    public delegate double PercentHandler(double percent);

    public static class AnimationTransitions
    {
        public static readonly PercentHandler CubicEaseOut = percent => 1 - Math.Pow(1 - percent, 3);
    }

    public static class ArtefactAnimator
    {
        static readonly Dictionary<(DependencyObject, DependencyProperty), Stopwatch> running = new Dictionary<(DependencyObject, DependencyProperty), Stopwatch>();

        public static void AddEase(DependencyObject target, DependencyProperty property, object value, double seconds, PercentHandler ease)
        {
            double from = (double)target.GetValue(property), to = Convert.ToDouble(value);
            var key = (target, property);
            var clock = running[key] = Stopwatch.StartNew();
            target.Dispatcher.Frames.Add(() =>
            {
                if (running.GetValueOrDefault(key) != clock)
                    return false;
                double percent = Math.Min(1, clock.Elapsed.TotalSeconds / seconds);
                target.SetValue(property, from + (to - from) * ease(percent));
                if (percent < 1)
                    return true;
                running.Remove(key);
                return false;
            });
        }
    }
}
