// Stand-in for the card-stack Java binding (com.zentato.cardstacklib, a fork of a swipeable card stack; not in the
// repository): a stack showing the adapter's cards from the top index on, at most MaxVisibleCard of them. Each card is
// the content layout (SetContentResource) filled by the adapter's GetView; children go bottom card first, so the top
// card is the last child. The device taps the top card with TapTopCard (or a click on the stack) and swipes it away
// with Swipe(direction, distance): the listener decides (SwipeStart/SwipeEnd) and, when discarded, the next card comes
// on top (the stack cycles through the adapter) and Discarded(newTopIndex, direction) is called.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.Zentato.Cardstacklib.Cardstack
{
    public class CardStack : RelativeLayout
    {
        ArrayAdapter _adapter;
        ICardEventListener _listener;
        int _contentResource;

        public CardStack(Context context) : base(context)
        {
        }

        public CardStack(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CardStack(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int MaxVisibleCard { get; set; } = 4;

        public bool CanSwipe { get; private set; } = true;

        // Adapter position of the card on top.
        public int TopIndex { get; private set; }

        public ArrayAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.DataSetChanged -= OnDataSetChanged;
                }
                _adapter = value;
                TopIndex = 0;
                if (value != null)
                {
                    value.DataSetChanged += OnDataSetChanged;
                }
                LoadCards();
            }
        }

        public void SetContentResource(int resource) => _contentResource = resource;

        public void SetCanSwipe(bool canSwipe) => CanSwipe = canSwipe;

        public void SetListener(ICardEventListener listener) => _listener = listener;

        public View GetViewAt(int index) => GetChildAt(index);

        void OnDataSetChanged(object sender, EventArgs e) => LoadCards();

        void LoadCards()
        {
            RemoveAllViews();
            var count = _adapter?.Count ?? 0;
            var visible = Math.Min(MaxVisibleCard, count);
            for (var i = 0; i < visible; i++)
            {
                var position = (TopIndex + visible - 1 - i) % count;
                var content = _contentResource != 0 ? LayoutInflater.From(Context).Inflate(_contentResource, this, false) : new FrameLayout(Context);
                var card = _adapter.GetView(position, content, this) ?? content;
                (card.Parent as ViewGroup)?.RemoveView(card);
                AddView(card);
            }
        }

        // For the device: a tap on the top card.
        public void TapTopCard() => _listener?.TopCardTapped();

        public override bool PerformClick()
        {
            TapTopCard();
            base.PerformClick();
            return true;
        }

        // For the device: a swipe of the top card over that distance; true when the card was discarded.
        public bool Swipe(int direction, float distance = 400f)
        {
            if (!CanSwipe || _adapter == null || _adapter.Count == 0)
            {
                return false;
            }
            _listener?.SwipeStart(direction, 0f);
            _listener?.SwipeContinue(direction, distance, 0f);
            if (_listener != null && !_listener.SwipeEnd(direction, distance))
            {
                return false;
            }
            TopIndex++;
            LoadCards();
            _listener?.Discarded(TopIndex, direction);
            return true;
        }

        public interface ICardEventListener : IJavaObject
        {
            void Discarded(int mIndex, int direction);
            bool SwipeContinue(int p0, float p1, float p2);
            bool SwipeEnd(int p0, float distance);
            bool SwipeStart(int p0, float p1);
            void TopCardTapped();
        }
    }
}
