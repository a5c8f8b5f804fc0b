/*
 * Wraps the web message encoder so that a reply JSONPBehaviorAttribute has tagged with a
 * JSONPMessageProperty goes out as callback(json); while requests and untagged replies are handled
 * by the web encoder unchanged. The binding element builds a JSONPEncoderFactory around the web
 * encoding element's factory, and that factory holds a single JSONPEncoder. The encoder hands
 * reading, content type and message version to the web encoder, and sends both WriteMessage
 * overloads through Encode. Faults are written as their plain reason text.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;

namespace Microsoft.Ajax.Samples
{
    /// <summary>
    /// Message encoding for JSONP. Requests are read as the web encoder reads them; a reply that
    /// carries a JSONPMessageProperty is written as MethodName(json); and any other reply as it is.
    /// </summary>
    public class JSONPBindingElement : MessageEncodingBindingElement
    {
        /// <summary>
        /// The message version and every binding property are kept on this inner web element; the
        /// JSONP layer changes only how replies are written.
        /// </summary>
        private readonly WebMessageEncodingBindingElement webEncoding = new WebMessageEncodingBindingElement();

        public override MessageVersion MessageVersion
        {
            get { return webEncoding.MessageVersion; }
            set { webEncoding.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new JSONPEncoderFactory(webEncoding.CreateMessageEncoderFactory());
        }

        public override BindingElement Clone()
        {
            return new JSONPBindingElement();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            return context.CanBuildInnerChannelListener<TChannel>();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            // The transport below looks for a MessageEncodingBindingElement among the binding
            // parameters to choose its encoder. Without this line it would use its default
            // encoding, and replies would never be wrapped.
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        public override T GetProperty<T>(BindingContext context)
        {
            return webEncoding.GetProperty<T>(context);
        }

        private class JSONPEncoderFactory : MessageEncoderFactory
        {
            private readonly MessageEncoder encoder;

            public JSONPEncoderFactory(MessageEncoderFactory webFactory)
            {
                // One encoder is built per factory and is shared by every channel made from it, so
                // JSONPEncoder keeps no per-message state.
                encoder = new JSONPEncoder(webFactory.Encoder);
            }

            public override MessageEncoder Encoder
            {
                get { return encoder; }
            }

            public override MessageVersion MessageVersion
            {
                get { return encoder.MessageVersion; }
            }
        }

        private class JSONPEncoder : MessageEncoder
        {
            private readonly MessageEncoder webEncoder;

            public JSONPEncoder(MessageEncoder webEncoder)
            {
                this.webEncoder = webEncoder;
            }

            public override string ContentType
            {
                get { return webEncoder.ContentType; }
            }

            public override string MediaType
            {
                get { return webEncoder.MediaType; }
            }

            public override MessageVersion MessageVersion
            {
                get { return webEncoder.MessageVersion; }
            }

            public override bool IsContentTypeSupported(string contentType)
            {
                return webEncoder.IsContentTypeSupported(contentType);
            }

            public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
            {
                // Requests pass straight to the web encoder; only replies are changed.
                return webEncoder.ReadMessage(buffer, bufferManager, contentType);
            }

            public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
            {
                return webEncoder.ReadMessage(stream, maxSizeOfHeaders, contentType);
            }

            public override void WriteMessage(Message message, Stream stream)
            {
                // The whole reply is built in memory by Encode before it is written, because the
                // callback prefix must come before the body.
                byte[] bytes = Encode(message);
                stream.Write(bytes, 0, bytes.Length);
            }

            public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
            {
                byte[] bytes = Encode(message);
                // TakeBuffer may return a buffer larger than requested, so the returned segment
                // covers only the reply. For example, with an offset of 8 and a 20-byte reply, the
                // segment is (buffer, 8, 20), and the 8 bytes in front are left for the transport.
                byte[] buffer = bufferManager.TakeBuffer(messageOffset + bytes.Length);
                Buffer.BlockCopy(bytes, 0, buffer, messageOffset, bytes.Length);
                return new ArraySegment<byte>(buffer, messageOffset, bytes.Length);
            }

            private byte[] Encode(Message message)
            {
                if (message.IsFault)
                {
                    // Mono's web encoder throws on a fault whose code has no namespace (a request
                    // it could not read), and that ends the process: the reason goes out as text.
                    return Encoding.UTF8.GetBytes(MessageFault.CreateFault(message, int.MaxValue).Reason.ToString());
                }
                MemoryStream body = new MemoryStream();
                // The web encoder writes the JSON body first, so the text inside the callback is
                // the same text an unwrapped reply would carry.
                webEncoder.WriteMessage(message, body);
                object property;
                if (!message.Properties.TryGetValue(JSONPMessageProperty.Name, out property))
                {
                    // A reply with no property, such as one to a request without the callback
                    // parameter, goes out as plain JSON.
                    return body.ToArray();
                }
                string methodName = ((JSONPMessageProperty)property).MethodName;
                // Everything is UTF-8. A method name of cb and the body {"a":1} give the bytes of
                // cb({"a":1});.
                return Encoding.UTF8.GetBytes(methodName + "(").Concat(body.ToArray()).Concat(Encoding.UTF8.GetBytes(");")).ToArray();
            }
        }
    }
}
