// Stands for Unity's engine API: what coroutines yield (WaitForSeconds, Coroutine, CustomYieldInstruction, WWW).
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    /// <summary>A wait on I/O: the frame loop waits in real time while it keeps waiting.</summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>Fetches the url with HttpClient.</summary>
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<byte[]> task;
        public WWW(string url) { task = Task.Run(() => http.GetByteArrayAsync(url)); }
        public override bool keepWaiting => !task.IsCompleted;
        public Texture2D texture => new Texture2D();
        public void Dispose() { }
    }
}
