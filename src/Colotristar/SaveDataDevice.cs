/*
 * Runs storage-device selection as a static, polled state machine: each Update call either opens
 * the selector, collects its result once it completes, or gives up after a deadline. Ready becomes
 * true once selection ends by success, failure or timeout, so Ready can be true while Device is
 * null, and nothing here sets it back to false.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Colotristar
{
    public class SaveDataDevice
    {
        private static bool ready = false;
        public static bool Ready { get { return ready; } }

        private static StorageDevice storageDevice = null;
        /// <summary>
        /// Null both when nothing was chosen and when the chosen device has since been
        /// disconnected.
        /// </summary>
        public static StorageDevice Device { get { if (storageDevice != null && storageDevice.IsConnected)
                                                    return storageDevice;
                                                  return null; } }

        private static IAsyncResult deviceAsync = null;

        private static DateTime bailOutAt = DateTime.MaxValue;

        public static void Update()
        {
            try
            {
                // Twenty seconds after the selector opened, selection counts as finished even if
                // it never completed.
                if (bailOutAt < DateTime.Now)
                    ready = true;

                if (storageDevice == null && !ready)
                {
                    if (deviceAsync == null)
                    {
                        // While a guide screen is up nothing starts, and a later Update tries
                        // again.
                        if (Guide.IsVisible == false)
                            try
                            {
                                // If the call throws, deviceAsync stays null, so the next Update
                                // retries and restarts this deadline.
                                bailOutAt = DateTime.Now.AddSeconds(20);
                                deviceAsync = Guide.BeginShowStorageDeviceSelector(null, null);
                            }
                            catch (GuideAlreadyVisibleException gavEx)
                            {
                                Trace.WriteLine(gavEx.ToString());
                            }
                    }
                    else
                    {
                        if (deviceAsync.IsCompleted)
                        {
                            try
                            {
                                storageDevice = Guide.EndShowStorageDeviceSelector(deviceAsync);
                            }
                            catch (Exception exc)
                            {
                                Trace.WriteLine(exc.ToString());
                            }
                            finally
                            {
                                // In finally so that a failed EndShowStorageDeviceSelector still
                                // ends selection, leaving storageDevice null.
                                ready = true;
                                deviceAsync = null;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
        }
    }
}
