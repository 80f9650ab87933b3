// Stand-in of Visual Studio's COM objects: one generic proxy that plays any of the host's
// interfaces by forwarding each call by name to a small model object. Not a part of the product.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudioStandIn
{
    /// <summary>
    /// A model object behind one or more of the host's interfaces; its Proxy is what the product sees.
    /// </summary>
    public abstract class Model
    {
        readonly Type[] _Interfaces;
        object _Proxy;

        protected Model(params Type[] interfaces)
        {
            _Interfaces = interfaces;
        }

        /// <summary>Looked up by IVCCollection.Item(name).</summary>
        public virtual string Name { get; set; }

        public object Proxy
        {
            get { return _Proxy ?? (_Proxy = new ComProxy(this, _Interfaces).GetTransparentProxy()); }
        }

        public T As<T>()
        {
            return (T)Proxy;
        }

        public static Model Of(object proxy)
        {
            var real = proxy != null && RemotingServices.IsTransparentProxy(proxy) ? RemotingServices.GetRealProxy(proxy) as ComProxy : null;
            return real != null ? real.Target : proxy as Model;
        }
    }

    /// <summary>
    /// get_X/set_X go to the model's property X, any other call to its method of the same name and
    /// arity; models in arguments and results are swapped for their proxies and back.
    /// </summary>
    class ComProxy : RealProxy, IRemotingTypeInfo
    {
        public readonly Model Target;
        readonly Type[] _Interfaces;

        public ComProxy(Model target, Type[] interfaces) : base(interfaces[0])
        {
            Target = target;
            _Interfaces = interfaces;
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInstanceOfType(Target) || _Interfaces.Any(i => fromType.IsAssignableFrom(i));
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object[] args = call.Args.Select(a => (object)Model.Of(a) ?? a).ToArray();
            string name = call.MethodName;
            try
            {
                object result;
                PropertyInfo property = null;
                if (name.StartsWith("get_") || name.StartsWith("set_"))
                    property = Target.GetType().GetProperty(name.Substring(4), BindingFlags.Public | BindingFlags.Instance);
                if (property != null && name[0] == 'g' && args.Length == 0)
                    result = property.GetValue(Target);
                else if (property != null && args.Length == 1)
                {
                    property.SetValue(Target, args[0]);
                    result = null;
                }
                else
                {
                    MethodInfo method = Target.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                    if (method == null)
                        throw new NotImplementedException(Target.GetType().Name + " does not play " + name);
                    result = method.Invoke(Target, args);
                }
                var model = result as Model;
                return new ReturnMessage(model != null ? model.Proxy : result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }
    }
}
