// Stand-in for the phone's own dialogs (Microsoft.Xna.Framework.GamerServices.Guide, gone from
// MonoGame 3.8): the keyboard input prints its title and text on the console and reads the answer
// from standard input on its own thread; end of input answers null, as the phone's Back does.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private sealed class Result : IAsyncResult
        {
            public string Text;
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(false);
            public bool CompletedSynchronously => false;
            public bool IsCompleted { get; set; }
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Result result = new Result { AsyncState = state };
            Console.WriteLine(title + ": " + description + (string.IsNullOrEmpty(defaultText) ? "" : " [" + defaultText + "]"));
            new Thread(() =>
            {
                result.Text = Console.In.ReadLine();
                result.IsCompleted = true;
                ((ManualResetEvent)result.AsyncWaitHandle).Set();
                callback?.Invoke(result);
            }) { IsBackground = true }.Start();
            return result;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            result.AsyncWaitHandle.WaitOne();
            return ((Result)result).Text;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return null;
        }
    }
}
