/*
 * A test scene controller whose coroutines exercise error reporting: one logs two errors, one
 * shows a fatal major error, and one shows a retryable network error. Message logs text and
 * mirrors it on an optional status label. The retry callback starts RetryAction, which waits four
 * seconds and shows the retry error again, so retrying can repeat. RetryNetwork itself moves on to
 * ForceQuit after eight seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class TestMajorErrorController : SceneControllerBase
{
    public UILabel statusLine;

    private enum MyErrors
    {
        OutOfDiskSpace,
        Kaboom,
        Network,
    };

    /// <summary>
    /// Format arguments are applied only when supplied, so a message with literal braces and no
    /// arguments is shown unchanged.
    /// </summary>
    public void Message(string message, params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            message = String.Format(message, args);
        }

        Log.Debug(message);

        if (statusLine != null)
        {
            statusLine.text = message;
        }
    }

	public IEnumerator SimpleErrLog()
    {
        Message("Show error message log 1");
        Log.Error("Bang! Something happened!");
        yield return new WaitForSeconds(4);

        Message("Log 2, ignored when first still up.");
        Log.Error("Man! Something else happened!");
        yield return new WaitForSeconds(4);

        Message("Done.");
    }

    public IEnumerator ForceQuit()
    {
        Message("Show Force Quit");
        MajorErrorManager.Show(MajorErrorManager.Situation.Fatal, MyErrors.OutOfDiskSpace.ToString(), "We need {0}mb disk space to run.\\nPlease free up some room and relaunch.", 22);
        yield return new WaitForSeconds(4);

        Message("Log 2, ignored when first still up.");
        Log.Error("Man! Something else happened!");
        yield return new WaitForSeconds(4);

        Message("Done.");
    }

    public IEnumerator RetryNetwork()
    {
        Message("Show Retry");
        MajorErrorManager.Show(MajorErrorManager.Situation.Retry, () => { StartCoroutine(RetryAction()); }, MyErrors.Network.ToString(), "We could not connect to server.\\nPlease check your network connection and try again.");
        yield return new WaitForSeconds(4);

        Message("Log 2, ignored when first still up.");
        Log.Error("Man! Something else happened!");
        yield return new WaitForSeconds(4);

        StartCoroutine(ForceQuit());
    }

    IEnumerator RetryAction()
    {
        Message("Retrying, one moment please.");
        yield return new WaitForSeconds(4);

        StartCoroutine(RetryNetwork());
    }
}
