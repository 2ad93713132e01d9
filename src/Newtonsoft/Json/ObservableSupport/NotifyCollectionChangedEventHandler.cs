using System.Collections.Specialized;
namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Represents the method that will handle the System.Collections.Specialized.INotifyCollectionChanged.CollectionChanged event.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
