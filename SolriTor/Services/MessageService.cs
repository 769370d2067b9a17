/*
 * Shows alert dialogs on the current main page and runs each call on the UI thread. One overload
 * only displays a message; the other returns the user's Ok/Cancel choice.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using SolriTor.Interfaces;
using SolriTor.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SolriTor.Services
{
    public class MessageService : IMessageService
    {
        public async Task ShowAsync(string message)
        {
            await MainThread.InvokeOnMainThreadAsync(async () => {
                await Application.Current.MainPage.DisplayAlert("Alert", message, "Ok");
                });
        }

        public async Task<bool> ShowAsync(string message, bool YesNo)
        {
            // The completion source passes the dialog's answer from the UI-thread callback back to
            // the awaiting caller.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    bool response = await Application.Current.MainPage.DisplayAlert("Alert", message, "Ok", "Cancel");
                    tcs.TrySetResult(response);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // TrySetResult keeps only the first value. False therefore wins only when the
                    // dialog threw before an answer was set.
                    tcs?.TrySetResult(false);
                }
            });
            return await tcs.Task;
        }
    }


}
