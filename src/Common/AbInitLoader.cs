/*
 * Turns the asset-bundle manager's events into one completion callback. Setup registers a finish
 * listener and two error listeners, and only events raised after registration are seen. Either
 * error records the failure, calls Control.Remove and hands the details to a Static handler. The
 * finish listener unregisters all three before passing the result to the callback.
 */
using TALVORA.Ab;
using System;
using Peltevex.Game.AutoPlay;

namespace Peltevex.Common
{
    public class AbInitLoader
    {
        public static void Setup(System.Action<bool> callback)
        {
            // Captured by every closure; any error raised before the finish event makes the
            // callback receive false.
            bool success = true;

            // The delegates are declared before they are assigned so the finish lambda can refer
            // to itself and to both error listeners when unregistering.
            System.Action finished = null;
            Action<string, Data, System.Exception> loadError = null;
            Action<string, Data, System.Exception> writeError = null;

            loadError = new Action<string, Data, System.Exception>((path, data, exception) =>
            {
                Control.Remove();

                success = false;
                TALVORA.Ab.Exception abException = exception as TALVORA.Ab.Exception;
                // Hash-mismatch errors get their own handler; every other load error goes to the
                // return-to-title handler.
                if (abException != null && abException.code == TALVORA.Ab.Exception.Code.Hash)
                {
                    Static.AssetBundleHashError(path, data, exception);
                }
                else
                {
                    Static.OnAbLoadErrorReturnTitle(path, data, exception);
                }
            });

            writeError = new Action<string, Data, System.Exception>((path, data, exception) =>
            {
                Control.Remove();

                success = false;
                Static.OnAbWriteError(path, data, exception);
            });

            finished = new System.Action(() =>
            {
                TALVORA.Ab.Manager.RemoveLoadFinishedListener(finished);
                TALVORA.Ab.Manager.RemoveLoadErrorListener(loadError);
                TALVORA.Ab.Manager.RemoveFailedWriteListener(writeError);

                if (callback != null)
                {
                    callback(success);
                }
            });

            TALVORA.Ab.Manager.AddLoadFinishedListener(finished);
            TALVORA.Ab.Manager.AddLoadErrorListener(loadError);
            TALVORA.Ab.Manager.AddFailedWriteListener(writeError);
        }
    }
}
