/*
 * Tracks whether a unit's ability may fire, which needs it to be enabled and not cooling down.
 * Execute sets the cooldown flag and starts a one-shot timer whose Interval is Cooldown in
 * milliseconds, and the timer's callback clears the flag. Each real change to a property raises
 * PropertyChanged, so bound UI can follow the state. Dispose unhooks and releases the timer.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Timers;
using UnityEngine;

namespace StarBoss.Ability
{
    public class BaseAbility : INotifyPropertyChanged, IDisposable
    {
        protected Character _unit;
        /// <summary>
        /// With AutoReset off, the timer fires once per Start, so each Execute runs one cooldown.
        /// </summary>
        private readonly Timer _cooldownTimer = new Timer { AutoReset = false };
        /// <summary>
        /// Captured when the ability is constructed, so it must be built on the thread that should
        /// receive the updates. This is null when that thread has no context.
        /// </summary>
        private readonly System.Threading.SynchronizationContext _context = System.Threading.SynchronizationContext.Current;
        /// <summary>
        /// Timer intervals are in milliseconds, so the default is 20 seconds.
        /// </summary>
        private float _cooldown = 20000f;

        public event PropertyChangedEventHandler PropertyChanged;

        public float Cooldown
        {
            get => _cooldown;
            set
            {
                if (_cooldown != value)
                {
                    _cooldown = value;
                    // If a cooldown is running, System.Timers.Timer restarts its count with the
                    // new interval.
                    _cooldownTimer.Interval = _cooldown;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Cooldown)));
                }
            }
        }

        private bool _isEnabled;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
                }
            }
        }

        private bool _isOnCooldown;

        public bool IsOnCooldown
        {
            get => _isOnCooldown;
            set
            {
                if (_isOnCooldown != value)
                {
                    _isOnCooldown = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsOnCooldown)));
                }
            }
        }

        public BaseAbility(Character unit, bool enabled, bool startsOnCooldown)
        {
            _unit = unit;
            IsEnabled = enabled;
            _cooldownTimer.Interval = _cooldown;
            _cooldownTimer.Elapsed += OnCooldownElapsed;

            // A disabled ability ignores startsOnCooldown, so it starts ready.
            if (IsEnabled && startsOnCooldown)
            {
                IsOnCooldown = true;
                _cooldownTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so IsOnCooldown and its PropertyChanged event change
        /// through the context the ability was made on (Unity's main thread), or there when it
        /// was made with none.
        /// </summary>
        private void OnCooldownElapsed(object sender, ElapsedEventArgs e)
        {
            _cooldownTimer.Stop();
            if (_context == null)
            {
                IsOnCooldown = false;
            }
            else
            {
                _context.Post((state) => IsOnCooldown = false, null);
            }
        }

        public bool CanExecute()
        {
            return !IsOnCooldown && IsEnabled;
        }

        public virtual Task<bool> Execute()
        {
            if (CanExecute())
            {
                // The flag is set before the timer starts, so a second Execute call is refused
                // right away.
                IsOnCooldown = true;
                _cooldownTimer.Start();
                return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }

        public virtual void Dispose()
        {
            if (_cooldownTimer != null)
            {
                // Unhooked first, so a tick that fires during disposal no longer reaches the
                // ability.
                _cooldownTimer.Elapsed -= OnCooldownElapsed;
            }
            _cooldownTimer?.Dispose();
        }
    }
}
