// Stand-in for the FormsPinView.Core PIN control (the package is not served): a digit entry
// that, once PinLength digits are in, asks Validator and raises Success or ErrorCommand.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace FormsPinView.Core
{
    public class PinView : ContentView
    {
        public static readonly BindableProperty PinLengthProperty = BindableProperty.Create(nameof(PinLength), typeof(int), typeof(PinView), 4);
        public static readonly BindableProperty ValidatorProperty = BindableProperty.Create(nameof(Validator), typeof(Func<IList<char>, bool>), typeof(PinView));
        public static readonly BindableProperty ClearAfterSuccessProperty = BindableProperty.Create(nameof(ClearAfterSuccess), typeof(bool), typeof(PinView), true);
        public static readonly BindableProperty ErrorCommandProperty = BindableProperty.Create(nameof(ErrorCommand), typeof(ICommand), typeof(PinView));
        public static readonly BindableProperty SuccessCommandProperty = BindableProperty.Create(nameof(SuccessCommand), typeof(ICommand), typeof(PinView));

        readonly Entry entry = new Entry { Keyboard = Keyboard.Numeric, IsPassword = true };

        public event EventHandler Success;

        public PinView()
        {
            entry.TextChanged += (s, e) => OnDigits(e.NewTextValue ?? "");
            Content = entry;
        }

        public int PinLength { get => (int)GetValue(PinLengthProperty); set => SetValue(PinLengthProperty, value); }
        public Func<IList<char>, bool> Validator { get => (Func<IList<char>, bool>)GetValue(ValidatorProperty); set => SetValue(ValidatorProperty, value); }
        public bool ClearAfterSuccess { get => (bool)GetValue(ClearAfterSuccessProperty); set => SetValue(ClearAfterSuccessProperty, value); }
        public ICommand ErrorCommand { get => (ICommand)GetValue(ErrorCommandProperty); set => SetValue(ErrorCommandProperty, value); }
        public ICommand SuccessCommand { get => (ICommand)GetValue(SuccessCommandProperty); set => SetValue(SuccessCommandProperty, value); }

        void OnDigits(string text)
        {
            var pin = text.Where(char.IsDigit).ToList();
            if (pin.Count < PinLength)
                return;
            if (Validator?.Invoke(pin.Take(PinLength).ToList()) == true)
            {
                if (ClearAfterSuccess)
                    entry.Text = "";
                SuccessCommand?.Execute(null);
                Success?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                entry.Text = "";
                ErrorCommand?.Execute(null);
            }
        }
    }
}
