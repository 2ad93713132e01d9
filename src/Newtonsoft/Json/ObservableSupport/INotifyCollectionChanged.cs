namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Notifies clients that a collection has changed.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        /// <summary>
        /// Occurs when the members list changes.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
