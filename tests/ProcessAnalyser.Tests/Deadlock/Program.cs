// Test helper: two threads take two locks in opposite order and deadlock; prints "ready" once both are blocked.
using System;
using System.Threading;

var a = new object();
var b = new object();
var bothHoldOne = new Barrier(2);
var blocking = 0;

void Take(object first, object second)
{
    lock (first)
    {
        bothHoldOne.SignalAndWait();
        Interlocked.Increment(ref blocking);
        lock (second) { }
    }
}

var t1 = new Thread(() => Take(a, b));
var t2 = new Thread(() => Take(b, a));
t1.Start();
t2.Start();
while (Volatile.Read(ref blocking) < 2 || t1.ThreadState != ThreadState.WaitSleepJoin || t2.ThreadState != ThreadState.WaitSleepJoin)
    Thread.Sleep(10);
Console.WriteLine("ready");
t1.Join();
