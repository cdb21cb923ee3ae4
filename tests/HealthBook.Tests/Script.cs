using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace HealthBook.Tests
{
    /// <summary>
    /// Drives the dialogs a job opens, as the user would: a timer on the UI thread answers every
    /// message box and, once a dialog of the next step's type is open, runs that step on it. The
    /// step is posted to the UI thread, so the message boxes it opens are answered too.
    /// </summary>
    internal sealed class Script
    {
        private readonly Queue<KeyValuePair<Type, Action<Form>>> steps = new Queue<KeyValuePair<Type, Action<Form>>>();
        private readonly List<Exception> failures = new List<Exception>();
        private readonly DialogResult answer;
        /// <summary>Texts of the message boxes answered, in order.</summary>
        public readonly List<string> Told = new List<string>();

        /// <summary>A script answering every message box with that answer.</summary>
        public Script(DialogResult answer = DialogResult.Yes)
        {
            this.answer = answer;
        }

        public Script Then<T>(Action<T> step) where T : Form
        {
            steps.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => step((T)f)));
            return this;
        }

        /// <summary>Runs the action with the dialogs driven; fails when a step was left undone.</summary>
        public List<string> Run(Action action)
        {
            HashSet<Form> answered = new HashSet<Form>();
            List<Form> stepped = new List<Form>();
            bool running = false;
            Stopwatch clock = Stopwatch.StartNew();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                foreach (Form box in open.Where(f => f.GetType().Name == "MessageBoxForm" && answered.Add(f)))
                {
                    string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    Told.Add(text);
                    box.DialogResult = answer;
                }
                if (clock.Elapsed.TotalSeconds > 20)
                {
                    // A dialog no step expects: closed, so the test ends and fails.
                    failures.Add(new TimeoutException("dialogs left open: " + string.Join(", ", open.Where(f => f.Modal).Select(f => f.GetType().Name))));
                    open.Where(f => f.Modal).ToList().ForEach(f => f.DialogResult = DialogResult.Cancel);
                    return;
                }
                if (running || steps.Count == 0 || open.Any(f => f.GetType().Name == "MessageBoxForm" && f.Visible))
                {
                    return;
                }
                Form form = open.FirstOrDefault(f => f.GetType() == steps.Peek().Key && f.Visible && !f.IsDisposed);
                if (form != null)
                {
                    Action<Form> step = steps.Dequeue().Value;
                    stepped.Add(form);
                    running = true;
                    form.BeginInvoke((MethodInvoker)(() =>
                    {
                        try
                        {
                            step(form);
                        }
                        catch (Exception ex)
                        {
                            failures.Add(ex);
                            form.DialogResult = DialogResult.Cancel;
                        }
                        finally
                        {
                            running = false;
                        }
                    }));
                }
            };
            timer.Start();
            try
            {
                action();
                Ui.Pump();
            }
            finally
            {
                timer.Dispose();
                // Mono's browser stand-in has one switch for all browsers, turned off when any
                // browser goes, so a closed dialog's browser finalized later, while another
                // dialog opens its page, would fail that dialog. The closed dialogs go here.
                stepped.Where(f => !f.Visible).ToList().ForEach(f => f.Dispose());
            }
            if (failures.Count > 0)
            {
                throw new AggregateException(failures);
            }
            if (steps.Count > 0)
            {
                throw new InvalidOperationException("no " + steps.Peek().Key.Name + " was opened; told: " + string.Join(" | ", Told));
            }
            return Told;
        }
    }
}
