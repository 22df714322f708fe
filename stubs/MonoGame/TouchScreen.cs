// Stand-in for the phone's touch screen: the desktop mouse's left button and position become
// touches in MonoGame's TouchPanel (DesktopGL makes none from a mouse), so a click is a tap and a
// drag a swipe. Tests tap through the same calls.
using System;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Microsoft.Xna.Framework
{
    public class TouchScreen : IGameComponent, IUpdateable
    {
        public static readonly TouchScreen Instance = new TouchScreen();

        private static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static,
            null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);
        private static int touchId;
        private MouseState previous;

        public static void Press(Vector2 position) { AddEvent(++touchId, TouchLocationState.Pressed, position); }

        public static void Move(Vector2 position) { AddEvent(touchId, TouchLocationState.Moved, position); }

        public static void Release(Vector2 position) { AddEvent(touchId, TouchLocationState.Released, position); }

        private static void AddEvent(int id, TouchLocationState state, Vector2 position)
        {
            addEvent.Invoke(null, new object[] { id, state, position });
        }

        public void Initialize() { }

        public void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            Vector2 position = new Vector2(mouse.X, mouse.Y);
            if (mouse.LeftButton == ButtonState.Pressed && previous.LeftButton == ButtonState.Released)
                Press(position);
            else if (mouse.LeftButton == ButtonState.Pressed && (mouse.X != previous.X || mouse.Y != previous.Y))
                Move(position);
            else if (mouse.LeftButton == ButtonState.Released && previous.LeftButton == ButtonState.Pressed)
                Release(position);
            previous = mouse;
        }

        public bool Enabled => true;
        public int UpdateOrder => 0;
        public event EventHandler<EventArgs> EnabledChanged { add { } remove { } }
        public event EventHandler<EventArgs> UpdateOrderChanged { add { } remove { } }
    }
}
