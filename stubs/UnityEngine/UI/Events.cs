// Stand-in for UnityEngine.Events (Unity engine API, not rebuilt): UnityAction delegates and UnityEvent, with
// persistent calls (what a scene wires: target, method name, fixed arguments) that Instantiate remaps, then
// runtime listeners (AddListener), which clones do not keep.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// One call wired as the scene would: target's method by name, with fixed arguments or none.
		[Serializable]
		internal sealed class PersistentCall
		{
			public Object target;
			public string methodName;
			public object[] arguments;
		}

		List<PersistentCall> persistentCalls = new List<PersistentCall>();
		[NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

		protected UnityEventBase() { }

		// The types of the event's own arguments (for dynamic binding of persistent calls).
		internal abstract Type[] EventArgumentTypes { get; }

		// Wires target.methodName(args) as the scene file would; with no args on an event with an argument,
		// a method taking that argument gets the event's value (Unity's dynamic binding).
		internal void AddPersistentListener(Object target, string methodName, params object[] args)
		{
			if (ReferenceEquals(target, null)) throw new ArgumentNullException("target");
			args = args ?? new object[0];
			if (Resolve(target.GetType(), methodName, args, EventArgumentTypes) == null)
				throw new ArgumentException("no method " + target.GetType().Name + "." + methodName + " fits the arguments (" + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)) + ")");
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = args });
		}

		internal void Run(object[] eventArgs, Action<Delegate> runListener)
		{
			foreach (var call in persistentCalls.ToArray())
			{
				if (call.target == null) continue;
				var fixedArgs = call.arguments ?? new object[0];
				var bound = Resolve(call.target.GetType(), call.methodName, fixedArgs, EventArgumentTypes);
				if (bound == null) continue;
				var pars = bound.GetParameters();
				object[] values;
				if (fixedArgs.Length > 0) values = fixedArgs.Select((a, i) => Convert(a, pars[i].ParameterType)).ToArray();
				else values = pars.Length == 0 ? null : eventArgs;
				try { bound.Invoke(call.target, values); }
				catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			foreach (var d in listeners.ToArray()) runListener(d);
		}

		static MethodInfo Resolve(Type type, string name, object[] fixedArgs, Type[] eventArgs)
		{
			var methods = new List<MethodInfo>();
			for (var t = type; t != null; t = t.BaseType)
				methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition));
			if (fixedArgs.Length > 0)
				return methods.FirstOrDefault(m => m.GetParameters().Length == fixedArgs.Length
					&& m.GetParameters().Select((p, i) => Fits(fixedArgs[i], p.ParameterType)).All(x => x));
			return methods.FirstOrDefault(m => eventArgs.Length > 0 && m.GetParameters().Length == eventArgs.Length
					&& m.GetParameters().Select((p, i) => p.ParameterType.IsAssignableFrom(eventArgs[i])).All(x => x))
				?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
		}

		static bool Fits(object arg, Type type)
		{
			if (arg == null) return !type.IsValueType;
			if (type.IsInstanceOfType(arg)) return true;
			if (type.IsEnum) return arg is int;
			return (type == typeof(float) || type == typeof(double)) && (arg is int || arg is float);
		}

		static object Convert(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			if (type.IsEnum) return Enum.ToObject(type, arg);
			return System.Convert.ChangeType(arg, type);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }

		internal override Type[] EventArgumentTypes { get { return Type.EmptyTypes; } }

		public void Invoke() { Run(new object[0], d => ((UnityAction)d)()); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public UnityEvent() { }

		internal override Type[] EventArgumentTypes { get { return new[] { typeof(T0) }; } }

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { Run(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
	}
}
