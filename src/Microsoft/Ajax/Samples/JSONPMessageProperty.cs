using System.ServiceModel.Channels;

namespace Microsoft.Ajax.Samples
{
    /// <summary>
    /// Carries the JSONP callback name alongside a WCF message. Name is the key it is stored under
    /// in the message properties.
    /// </summary>
    public class JSONPMessageProperty : IMessageProperty
    {
        /// <summary>
        /// Property that holds the name of the JSONP method.
        /// </summary>
        public const string Name = "Microsoft.ServiceModel.Samples.JSONPMessageProperty";

        /// <summary>
        /// Returns a copy of the object.
        /// </summary>
        public IMessageProperty CreateCopy()
        {
            // WCF copies properties when a message is copied; only MethodName is carried over.
            return new JSONPMessageProperty(this);
        }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public JSONPMessageProperty() { }

        /// <summary>
        /// Internal copy constructor.
        /// </summary>
        /// <param name="other">object to copy</param>
        internal JSONPMessageProperty(JSONPMessageProperty other)
        {
            this.MethodName = other.MethodName;
        }

        /// <summary>
        /// The name of the JSONP method to call.
        /// </summary>        
        public string MethodName { get; set; }
    }
}
