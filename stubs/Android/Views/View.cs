// Stand-in for Mono.Android's Android.Views.View, Window and WindowManagerFlags, and Android.Widget.FrameLayout:
// they hold what is set.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 1024,
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Flags = (Flags & ~mask) | (flags & mask);
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class FrameLayout : View
    {
        readonly List<View> m_children = new List<View>();

        public FrameLayout(Context context) : base(context)
        {
        }

        public IList<View> Children
        {
            get { return m_children; }
        }

        public void AddView(View child)
        {
            // Appends any view, even one already added; Android throws IllegalStateException for a
            // child that already has a parent.
            m_children.Add(child);
        }
    }
}
