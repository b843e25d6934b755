// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment, not served for net10.0): fragments with their real
// lifecycle. A FragmentManager belongs to a FragmentActivity (SupportFragmentManager) or a parent fragment
// (ChildFragmentManager) and keeps its fragments at the host's state: a committed transaction (run from the UI thread's
// queue; CommitNow/ExecutePendingTransactions at once) attaches and creates each added fragment, makes its view with
// OnCreateView(inflater, container, state) and puts it in the container view of that id, then runs OnViewCreated,
// OnActivityCreated, OnStart and OnResume as far as the host is; a removed fragment runs OnPause, OnStop, OnDestroyView
// and, unless its transaction went on the back stack, OnDestroy and OnDetach. The back stack pops in reverse (the back
// key pops it first). Fragments and BackStackNames show the stack to the device. DialogFragment shows its dialog while
// started and is removed when the dialog is dismissed or cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        internal enum Stage
        {
            Initializing,
            Created,
            ViewCreated,
            Started,
            Resumed,
        }

        readonly int _contentLayoutId;
        FragmentManager _childManager;

        public Fragment()
        {
        }

        public Fragment(int contentLayoutId)
        {
            _contentLayoutId = contentLayoutId;
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal Stage State { get; set; }

        internal FragmentActivity Host { get; set; }

        public FragmentActivity Activity => Host;

        public Context Context => Host;

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ParentFragmentManager => FragmentManager;

        public FragmentManager ChildFragmentManager => _childManager ??= new FragmentManager(this);

        internal bool HasChildManager => _childManager != null;

        public Fragment ParentFragment => FragmentManager?.ParentFragment;

        public Bundle Arguments { get; set; }

        public View View { get; internal set; }

        public string Tag { get; internal set; }

        // The container view id the fragment was added to (0 for a fragment without a view container).
        public int Id { get; internal set; }

        public bool IsAdded => FragmentManager != null && FragmentManager.Fragments.Contains(this);

        public bool IsRemoving { get; internal set; }

        public bool IsHidden { get; internal set; }

        public bool IsDetached => FragmentManager == null;

        public bool IsResumed => State == Stage.Resumed;

        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsShown;

        public virtual bool UserVisibleHint { get; set; } = true;

        public bool RetainInstance { get; set; }

        public Resources Resources => RequireContext().Resources;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");

        public Context RequireContext() => RequireActivity();

        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " did not return a View from onCreateView.");

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
            _contentLayoutId != 0 ? inflater.Inflate(_contentLayoutId, container, false) : null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        // Makes the view and places it: the fragment's container in the host, or nowhere (dialogs place their own).
        internal virtual void PerformCreateView(ViewGroup container)
        {
            // Every lifecycle call here gets a null Bundle, so nothing put in OnSaveInstanceState
            // comes back; AndroidX passes the saved state to a recreated fragment.
            View = OnCreateView(LayoutInflater.From(Host), container, null);
            if (View != null)
            {
                if (container != null && View.Parent == null)
                {
                    container.AddView(View);
                }
                if (IsHidden)
                {
                    View.Visibility = ViewStates.Gone;
                }
                OnViewCreated(View, null);
            }
            OnActivityCreated(null);
        }

        internal virtual void PerformDestroyView()
        {
            OnDestroyView();
            (View?.Parent as ViewGroup)?.RemoveView(View);
            View = null;
        }

        public override string ToString() => GetType().Name + (Tag != null ? "{" + Tag + "}" : string.Empty) + "(" + State + ")";
    }

    public interface IBackStackEntry : IJavaObject
    {
        int Id { get; }
        string Name { get; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        readonly List<Fragment> _added = new List<Fragment>();
        readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();
        readonly FragmentActivity _activity;
        int _nextBackStackId;

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        internal FragmentManager(Fragment parent)
        {
            ParentFragment = parent;
        }

        public Fragment ParentFragment { get; }

        internal FragmentActivity Host => _activity ?? ParentFragment?.Host;

        internal Fragment.Stage HostState { get; private set; }

        public event EventHandler BackStackChanged;

        // The added fragments, in the order they were added (the last is on top).
        public IList<Fragment> Fragments => _added.ToList();

        public int BackStackEntryCount => _backStack.Count;

        // The back stack's entry names, bottom first (the device prints them).
        public IReadOnlyList<string> BackStackNames => _backStack.Select(r => r.Name).ToList();

        public IBackStackEntry GetBackStackEntryAt(int index) => _backStack[index];

        public bool IsDestroyed { get; private set; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) =>
            _added.LastOrDefault(f => f.Tag == tag) ?? _backStack.SelectMany(r => r.Removed).LastOrDefault(f => f.Tag == tag);

        public Fragment FindFragmentById(int id) =>
            _added.LastOrDefault(f => f.Id == id) ?? _backStack.SelectMany(r => r.Removed).LastOrDefault(f => f.Id == id);

        readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();

        internal int Enqueue(FragmentTransaction transaction)
        {
            var id = transaction.AddsToBackStack ? _nextBackStackId++ : -1;
            transaction.BackStackId = id;
            lock (_pending)
            {
                _pending.Add(transaction);
            }
            Looper.MainLooper.Post(() => ExecutePendingTransactions());
            return id;
        }

        /// <summary>
        /// Unlike AndroidX, this first runs every pending commit and accepts a transaction that
        /// called AddToBackStack; AndroidX's CommitNow runs only this transaction and throws
        /// IllegalStateException for a back stack one.
        /// </summary>
        internal void ExecuteNow(FragmentTransaction transaction)
        {
            transaction.BackStackId = transaction.AddsToBackStack ? _nextBackStackId++ : -1;
            Looper.MainLooper.PostAndWait(() =>
            {
                ExecutePendingTransactions();
                Execute(transaction);
            });
        }

        public bool ExecutePendingTransactions()
        {
            List<FragmentTransaction> pending;
            lock (_pending)
            {
                pending = _pending.ToList();
                _pending.Clear();
            }
            foreach (var transaction in pending)
            {
                Execute(transaction);
            }
            return pending.Count > 0;
        }

        void Execute(FragmentTransaction transaction)
        {
            var record = new BackStackRecord(transaction.BackStackId, transaction.BackStackName);
            foreach (var op in transaction.Ops)
            {
                switch (op.Kind)
                {
                    case OpKind.Add:
                        AddFragment(op.Fragment, op.ContainerId, op.Tag);
                        break;
                    case OpKind.Replace:
                        foreach (var old in _added.Where(f => f.Id == op.ContainerId && f != op.Fragment).ToList())
                        {
                            RemoveFragment(old, transaction.AddsToBackStack);
                            record.Removed.Add(old);
                        }
                        AddFragment(op.Fragment, op.ContainerId, op.Tag);
                        break;
                    case OpKind.Remove:
                        RemoveFragment(op.Fragment, transaction.AddsToBackStack);
                        record.Removed.Add(op.Fragment);
                        break;
                    case OpKind.Show:
                    case OpKind.Hide:
                        SetHidden(op.Fragment, op.Kind == OpKind.Hide);
                        break;
                }
            }
            if (transaction.AddsToBackStack)
            {
                record.Ops.AddRange(transaction.Ops);
                _backStack.Add(record);
                BackStackChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void AddFragment(Fragment fragment, int containerId, string tag)
        {
            // A second add of the same fragment is ignored here; AndroidX throws
            // IllegalStateException ("Fragment already added").
            if (_added.Contains(fragment))
            {
                return;
            }
            fragment.FragmentManager = this;
            fragment.Host = Host;
            fragment.Id = containerId;
            fragment.Tag = tag ?? fragment.Tag;
            fragment.IsRemoving = false;
            _added.Add(fragment);
            MoveTo(fragment, HostState);
        }

        void RemoveFragment(Fragment fragment, bool keep)
        {
            if (!_added.Remove(fragment))
            {
                return;
            }
            fragment.IsRemoving = true;
            MoveTo(fragment, keep ? Fragment.Stage.Created : Fragment.Stage.Initializing);
            if (!keep)
            {
                fragment.FragmentManager = null;
                fragment.Host = null;
            }
        }

        static void SetHidden(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
            {
                return;
            }
            fragment.IsHidden = hidden;
            if (fragment.View != null)
            {
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            }
            fragment.OnHiddenChanged(hidden);
        }

        // The container view for an id: in the parent fragment's view, else in the host activity's window.
        ViewGroup FindContainer(int id)
        {
            if (id == 0)
            {
                return null;
            }
            View root = ParentFragment != null ? ParentFragment.View : Host?.Window.DecorView;
            if (root == null)
            {
                return null;
            }
            return root.FindViewById<ViewGroup>(id) ?? throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + id.ToString("x") + " for a fragment");
        }

        internal void MoveTo(Fragment f, Fragment.Stage target)
        {
            if (f.State < Fragment.Stage.Created && target >= Fragment.Stage.Created)
            {
                f.Host = Host;
                f.OnAttach(Host);
                f.OnCreate(null);
                f.State = Fragment.Stage.Created;
            }
            if (f.State < Fragment.Stage.ViewCreated && target >= Fragment.Stage.ViewCreated)
            {
                f.PerformCreateView(FindContainer(f.Id));
                f.State = Fragment.Stage.ViewCreated;
                DispatchChildren(f);
            }
            if (f.State < Fragment.Stage.Started && target >= Fragment.Stage.Started)
            {
                f.OnStart();
                f.State = Fragment.Stage.Started;
                DispatchChildren(f);
            }
            if (f.State < Fragment.Stage.Resumed && target >= Fragment.Stage.Resumed)
            {
                f.OnResume();
                f.State = Fragment.Stage.Resumed;
                DispatchChildren(f);
            }
            if (f.State >= Fragment.Stage.Resumed && target < Fragment.Stage.Resumed)
            {
                DispatchChildren(f, Fragment.Stage.Started);
                f.OnPause();
                f.State = Fragment.Stage.Started;
            }
            if (f.State >= Fragment.Stage.Started && target < Fragment.Stage.Started)
            {
                DispatchChildren(f, Fragment.Stage.ViewCreated);
                f.OnStop();
                f.State = Fragment.Stage.ViewCreated;
            }
            if (f.State >= Fragment.Stage.ViewCreated && target < Fragment.Stage.ViewCreated)
            {
                DispatchChildren(f, Fragment.Stage.Created);
                f.PerformDestroyView();
                f.State = Fragment.Stage.Created;
            }
            if (f.State >= Fragment.Stage.Created && target < Fragment.Stage.Created)
            {
                DispatchChildren(f, Fragment.Stage.Initializing);
                f.OnDestroy();
                f.OnDetach();
                f.State = Fragment.Stage.Initializing;
            }
        }

        static void DispatchChildren(Fragment f, Fragment.Stage? state = null)
        {
            if (f.HasChildManager)
            {
                f.ChildFragmentManager.DispatchState(state ?? f.State);
            }
        }

        internal void DispatchState(Fragment.Stage state)
        {
            HostState = state;
            foreach (var fragment in _added.ToList())
            {
                MoveTo(fragment, state);
            }
            if (state == Fragment.Stage.Initializing)
            {
                foreach (var fragment in _backStack.SelectMany(r => r.Removed).ToList())
                {
                    MoveTo(fragment, state);
                }
                IsDestroyed = true;
            }
        }

        public void PopBackStack() => Looper.MainLooper.Post(() => PopBackStackImmediate());

        public void PopBackStack(string name, int flags) => Looper.MainLooper.Post(() => PopBackStackImmediate(name, flags));

        public void PopBackStack(int id, int flags) => Looper.MainLooper.Post(() => PopBackStackImmediate(id, flags));

        public bool PopBackStackImmediate() => PopBackStackImmediate(null, 0);

        // Pops the entries above the newest one named name (and that one too when inclusive); with no name, the top
        // entry (or every entry when inclusive).
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            var inclusive = (flags & PopBackStackInclusive) != 0;
            int keep;
            if (name == null)
            {
                keep = inclusive ? 0 : _backStack.Count - 1;
            }
            else
            {
                var index = _backStack.FindLastIndex(r => r.Name == name);
                if (index < 0)
                {
                    return false;
                }
                if (inclusive)
                {
                    while (index > 0 && _backStack[index - 1].Name == name)
                    {
                        index--;
                    }
                }
                keep = inclusive ? index : index + 1;
            }
            return PopTo(Math.Max(0, keep));
        }

        /// <summary>
        /// A negative id just finds no entry and returns false here; AndroidX throws
        /// IllegalArgumentException for it.
        /// </summary>
        public bool PopBackStackImmediate(int id, int flags)
        {
            ExecutePendingTransactions();
            var index = _backStack.FindIndex(r => r.Id == id);
            if (index < 0)
            {
                return false;
            }
            return PopTo((flags & PopBackStackInclusive) != 0 ? index : index + 1);
        }

        bool PopTo(int keep)
        {
            if (keep >= _backStack.Count)
            {
                return false;
            }
            while (_backStack.Count > keep)
            {
                var record = _backStack[_backStack.Count - 1];
                _backStack.RemoveAt(_backStack.Count - 1);
                for (var i = record.Ops.Count - 1; i >= 0; i--)
                {
                    var op = record.Ops[i];
                    switch (op.Kind)
                    {
                        case OpKind.Add:
                        case OpKind.Replace:
                            RemoveFragment(op.Fragment, false);
                            if (op.Kind == OpKind.Replace)
                            {
                                foreach (var old in record.Removed.Where(f => f.Id == op.ContainerId))
                                {
                                    AddFragment(old, old.Id, old.Tag);
                                }
                            }
                            break;
                        case OpKind.Remove:
                            AddFragment(op.Fragment, op.Fragment.Id, op.Fragment.Tag);
                            break;
                        case OpKind.Show:
                        case OpKind.Hide:
                            SetHidden(op.Fragment, op.Kind == OpKind.Show);
                            break;
                    }
                }
            }
            BackStackChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        internal enum OpKind
        {
            Add,
            Replace,
            Remove,
            Show,
            Hide,
        }

        internal sealed class Op
        {
            public OpKind Kind;
            public Fragment Fragment;
            public int ContainerId;
            public string Tag;
        }

        sealed class BackStackRecord : Java.Lang.Object, IBackStackEntry
        {
            public BackStackRecord(int id, string name)
            {
                Id = id;
                Name = name;
            }

            public int Id { get; }
            public string Name { get; }
            public List<Op> Ops { get; } = new List<Op>();
            public List<Fragment> Removed { get; } = new List<Fragment>();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal List<FragmentManager.Op> Ops { get; } = new List<FragmentManager.Op>();

        internal bool AddsToBackStack { get; private set; }

        internal string BackStackName { get; private set; }

        internal int BackStackId { get; set; } = -1;

        // Animation and transition resources asked for (nothing is animated).
        public (int Enter, int Exit, int PopEnter, int PopExit) CustomAnimations { get; private set; }

        public int TransitionStyle { get; private set; }

        public bool IsEmpty => Ops.Count == 0;

        FragmentTransaction Op(FragmentManager.OpKind kind, Fragment fragment, int containerId, string tag)
        {
            Ops.Add(new FragmentManager.Op { Kind = kind, Fragment = fragment, ContainerId = containerId, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Op(FragmentManager.OpKind.Add, fragment, 0, tag);

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op(FragmentManager.OpKind.Add, fragment, containerViewId, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(FragmentManager.OpKind.Add, fragment, containerViewId, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op(FragmentManager.OpKind.Replace, fragment, containerViewId, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(FragmentManager.OpKind.Replace, fragment, containerViewId, tag);

        public FragmentTransaction Remove(Fragment fragment) => Op(FragmentManager.OpKind.Remove, fragment, fragment.Id, fragment.Tag);

        public FragmentTransaction Show(Fragment fragment) => Op(FragmentManager.OpKind.Show, fragment, fragment.Id, fragment.Tag);

        public FragmentTransaction Hide(Fragment fragment) => Op(FragmentManager.OpKind.Hide, fragment, fragment.Id, fragment.Tag);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddsToBackStack = true;
            BackStackName = name;
            return this;
        }

        public FragmentTransaction SetCustomAnimations(int enter, int exit) => SetCustomAnimations(enter, exit, 0, 0);

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            CustomAnimations = (enter, exit, popEnter, popExit);
            return this;
        }

        public FragmentTransaction SetTransitionStyle(int styleRes)
        {
            TransitionStyle = styleRes;
            return this;
        }

        /// <summary>
        /// Ignored here; AndroidX lets such a transaction reorder and merge its operations.
        /// </summary>
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        /// <summary>
        /// Ignored here; no shared element transition is recorded.
        /// </summary>
        public FragmentTransaction AddSharedElement(View sharedElement, string name) => this;

        void Seal()
        {
            if (_committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }
            _committed = true;
        }

        public virtual int Commit()
        {
            Seal();
            return _manager.Enqueue(this);
        }

        /// <summary>
        /// Same as Commit here, since no saved-state check is made; AndroidX's Commit throws
        /// IllegalStateException after the host has saved its state, and only this variant goes
        /// ahead.
        /// </summary>
        public virtual int CommitAllowingStateLoss() => Commit();

        public virtual void CommitNow()
        {
            Seal();
            _manager.ExecuteNow(this);
        }

        public virtual void CommitNowAllowingStateLoss() => CommitNow();
    }

    // The host of fragments: its SupportFragmentManager follows the activity's lifecycle, and back pops its back stack first.
    public class FragmentActivity : Activity
    {
        FragmentManager _fragments;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(Fragment.Stage.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchState(Fragment.Stage.Started);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            SupportFragmentManager.DispatchState(Fragment.Stage.Resumed);
        }

        protected override void OnPause()
        {
            SupportFragmentManager.DispatchState(Fragment.Stage.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.DispatchState(Fragment.Stage.ViewCreated);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.DispatchState(Fragment.Stage.Initializing);
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if (SupportFragmentManager.PopBackStackImmediate())
            {
                return;
            }
            base.OnBackPressed();
        }
    }

    public class DialogFragment : Fragment
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        bool _cancelable = true;
        bool _quiet;
        int _backStackId = -1;
        int _theme;

        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog Dialog { get; private set; }

        public bool ShowsDialog { get; set; } = true;

        public virtual int Theme => _theme;

        public bool Cancelable
        {
            get => _cancelable;
            set
            {
                _cancelable = value;
                Dialog?.SetCancelable(value);
            }
        }

        /// <summary>
        /// Only the theme is kept and the style is ignored; AndroidX also applies it (no title, no
        /// frame, no input) and uses a panel theme for no frame or no input when theme is 0.
        /// </summary>
        public void SetStyle(int style, int theme) => _theme = theme;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(RequireContext(), Theme);

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            _backStackId = transaction.Commit();
            return _backStackId;
        }

        public void Show(FragmentManager manager, string tag)
        {
            _backStackId = -1;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public void ShowNow(FragmentManager manager, string tag)
        {
            _backStackId = -1;
            manager.BeginTransaction().Add(this, tag).CommitNow();
        }

        public void Dismiss() => DismissInternal();

        public void DismissAllowingStateLoss() => DismissInternal();

        void DismissInternal()
        {
            var manager = FragmentManager;
            if (Dialog != null && Dialog.IsShowing)
            {
                _quiet = true;
                Dialog.Dismiss();
                _quiet = false;
            }
            if (manager == null || IsRemoving)
            {
                return;
            }
            IsRemoving = true;
            if (_backStackId >= 0)
            {
                manager.PopBackStack(_backStackId, FragmentManager.PopBackStackInclusive);
                _backStackId = -1;
            }
            else
            {
                manager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
            }
        }

        internal override void PerformCreateView(ViewGroup container)
        {
            if (!ShowsDialog)
            {
                base.PerformCreateView(container);
                return;
            }
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(_cancelable);
            Dialog.CancelEvent += (sender, e) => OnCancel(Dialog);
            Dialog.DismissEvent += OnDialogDismissed;
            View = OnCreateView(LayoutInflater.From(Host), null, null);
            if (View != null)
            {
                if (View.Parent == null)
                {
                    Dialog.SetContentView(View);
                }
                OnViewCreated(View, null);
            }
            OnActivityCreated(null);
        }

        void OnDialogDismissed(object sender, EventArgs e)
        {
            if (_quiet)
            {
                return;
            }
            OnDismiss(sender as IDialogInterface);
            DismissInternal();
        }

        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        public override void OnStop()
        {
            base.OnStop();
            if (Dialog != null && Dialog.IsShowing)
            {
                _quiet = true;
                Dialog.Hide();
                _quiet = false;
            }
        }

        internal override void PerformDestroyView()
        {
            if (Dialog != null)
            {
                _quiet = true;
                Dialog.Dismiss();
                _quiet = false;
                Dialog.DismissEvent -= OnDialogDismissed;
                Dialog = null;
            }
            base.PerformDestroyView();
        }
    }
}
