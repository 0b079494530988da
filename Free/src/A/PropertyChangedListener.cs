using System;
using System.ComponentModel;

namespace A {
    /// <summary>
    /// Attaches a handler to an INotifyPropertyChanged source through the StartListening and StopListening hooks of WeakEventListenerBase.
    /// </summary>
    public class PropertyChangedListener : WeakEventListenerBase<INotifyPropertyChanged, PropertyChangedEventArgs>, IDisposable {
        static public PropertyChangedListener Create(INotifyPropertyChanged target, EventHandler<PropertyChangedEventArgs> handler) {
            return new PropertyChangedListener(target, handler);
        }

        /// <summary>Create, as the frequency display calls it (M.New).</summary>
        static public PropertyChangedListener New(INotifyPropertyChanged target, EventHandler<PropertyChangedEventArgs> handler) {
            return Create(target, handler);
        }

        /// <summary>Create, as the crosstalk indicator calls it.</summary>
        static public PropertyChangedListener Attach(INotifyPropertyChanged target, EventHandler<PropertyChangedEventArgs> handler) {
            return Create(target, handler);
        }

        protected override void StartListening(INotifyPropertyChanged target) {
            target.PropertyChanged += new PropertyChangedEventHandler(DeliverEvent);
        }

        protected override void StopListening(INotifyPropertyChanged target) {
            // Removal works because a new delegate on the same method and target compares equal to
            // the one added in StartListening.
            target.PropertyChanged -= new PropertyChangedEventHandler(DeliverEvent);
        }

        protected PropertyChangedListener(INotifyPropertyChanged target, EventHandler<PropertyChangedEventArgs> handler) :
          base(target, handler){
        }
    }

}
