// The start: runs the app as the phone platform would (see AppHost) until stopped with Ctrl-C or
// until the app asks to quit.
using System;
using System.Threading;
using Host;
using Host.Forms;

using var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (s, e) =>
{
    e.Cancel = true;
    stop.Set();
};
FormsPlatform.QuitRequested += () => stop.Set();

AppHost.Start();
stop.Wait();
Console.WriteLine("[device] stopped");
