// Stand-in for the Windows Runtime's Windows.Foundation types and the .NET projection helpers
// (await on WinRT async operations, AsAsyncOperation, ReadOnlyArray): only what this project calls.
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Windows.Foundation;

namespace Windows.Foundation
{
    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public interface IAsyncAction
    {
        /// <summary>
        /// AsTask is a member of the interface here; in .NET it is an extension method, and WinRT's
        /// interface has Status, Cancel and Close, which this one lacks.
        /// </summary>
        Task AsTask();
        void GetResults();
    }

    public interface IAsyncOperation<T>
    {
        Task<T> AsTask();
        T GetResults();
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>A WinRT async operation over a .NET task.</summary>
    internal sealed class AsyncOperation<T> : IAsyncOperation<T>, IAsyncAction
    {
        private readonly Task<T> task;
        public AsyncOperation(Task<T> task) { this.task = task; }
        public Task<T> AsTask() { return task; }
        /// <summary>
        /// GetResults waits for the task and rethrows its exception, whereas WinRT's GetResults may
        /// be called only after the operation has completed.
        /// </summary>
        public T GetResults() { return task.GetAwaiter().GetResult(); }
        Task IAsyncAction.AsTask() { return task; }
        void IAsyncAction.GetResults() { task.GetAwaiter().GetResult(); }
        public static AsyncOperation<T> From(T value) { return new AsyncOperation<T>(Task.FromResult(value)); }
    }
}

namespace Windows.Foundation.Metadata
{
    public enum MarshalingType { None, Agile, Standard, InvalidMarshaling }
    public enum ThreadingModel { STA, MTA, Both, InvalidThreading }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MarshalingBehaviorAttribute : Attribute { public MarshalingBehaviorAttribute(MarshalingType behavior) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ThreadingAttribute : Attribute { public ThreadingAttribute(ThreadingModel model) { } }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class VersionAttribute : Attribute { public VersionAttribute(uint version) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActivatableAttribute : Attribute
    {
        public ActivatableAttribute(uint version) { }
        public ActivatableAttribute(Type type, uint version) { }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static TaskAwaiter<T> GetAwaiter<T>(this IAsyncOperation<T> operation) { return operation.AsTask().GetAwaiter(); }
        public static TaskAwaiter GetAwaiter(this IAsyncAction action) { return action.AsTask().GetAwaiter(); }
        public static IAsyncOperation<T> AsAsyncOperation<T>(this Task<T> task) { return new AsyncOperation<T>(task); }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ReadOnlyArrayAttribute : Attribute { }
}
