using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Web;

namespace Microsoft.Ajax.Samples
{
    /// <summary>
    /// When a request's query holds the parameter that callback names, its reply carries a
    /// JSONPMessageProperty with that parameter's value, which JSONPBindingElement writes as
    /// value(json);
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class JSONPBehaviorAttribute : Attribute, IOperationBehavior, IDispatchMessageInspector
    {
        public string callback { get; set; }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            // Message inspectors belong to the endpoint, so one attribute serves all its operations.
            if (!dispatchOperation.Parent.MessageInspectors.OfType<JSONPBehaviorAttribute>().Any())
            {
                dispatchOperation.Parent.MessageInspectors.Add(this);
            }
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // The raw query is read: under Mono the template match leaves out parameters that the
            // template does not name.
            object property;
            if (!request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
            {
                return null;
            }
            return HttpUtility.ParseQueryString(((HttpRequestMessageProperty)property).QueryString)[callback];
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            if (correlationState != null)
            {
                reply.Properties.Add(JSONPMessageProperty.Name, new JSONPMessageProperty { MethodName = (string)correlationState });
            }
        }
    }
}
