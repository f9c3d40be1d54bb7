/*
 * Turns ICommand property getters on a proxied view model into cached RelayCommand objects built
 * from matching Execute_ and optional CanExecute_ methods. Every other call passes through to the
 * target, and then a CommandInvoke operator event log entry is written. The first read of a
 * command property builds the command by reflection and stores it. Later reads return the stored
 * object without reaching the real getter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight.Command;

namespace Welrera.Retail.Common.Aop.Interceptors
{
    public class CommandInterceptor : IInterceptor
    {
        /// <summary>
        /// Built commands are keyed by the target type's full name plus the command name, so each
        /// property is resolved by reflection once per interceptor instance.
        /// </summary>
        private readonly Dictionary<string, object> commands = new Dictionary<string, object>();

        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.ReturnType == typeof(ICommand) && invocation.Method.Name.StartsWith("get_"))
            {
                // Strips the four-character "get_" prefix: a getter named get_Save gives "Save",
                // which looks up Execute_Save and CanExecute_Save.
                var commandName = invocation.Method.Name.Substring(4);
                var cname = invocation.TargetType.FullName + "." + commandName;

                if (commands.ContainsKey(cname))
                {
                    invocation.ReturnValue = commands[cname];
                    return;
                }

                var executeMethod = invocation.TargetType.GetMethod(ExecutePrefix + commandName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                var executeParameters = executeMethod.GetParameters();
                Type actionType, predicateType, relayCommandType;

                // An Execute_ method with a single parameter selects the generic RelayCommand<T>
                // with that parameter type; any other parameter count uses the parameterless
                // forms.
                if (executeParameters.Length != 1)
                {
                    actionType = typeof(Action);
                    predicateType = typeof(Func<bool>);
                    relayCommandType = typeof(RelayCommand);
                }
                else
                {
                    var parametertype = executeParameters[0].ParameterType;
                    actionType = typeof(Action<>).MakeGenericType(parametertype);
                    predicateType = typeof(Predicate<>).MakeGenericType(parametertype);
                    relayCommandType = typeof(RelayCommand<>).MakeGenericType(parametertype);
                }

                var execute = Delegate.CreateDelegate(actionType, invocation.InvocationTarget, ExecutePrefix + commandName);
                // Passing false for throwOnBindFailure makes this return null when no matching
                // CanExecute_ method exists, so the command is then created with only an execute
                // delegate.
                var canExecute = Delegate.CreateDelegate(predicateType, invocation.InvocationTarget, CanExecutePrefix + commandName, false, false);
                var commandImpl = Activator.CreateInstance(relayCommandType, canExecute == null ? new object[] { execute } : new object[] { execute, canExecute });

                commands.Add(cname, commandImpl);
                invocation.ReturnValue = commandImpl;
            }
            else
            {
                invocation.Proceed();
                Helper.OperatorEventLogHelper.WriteOperatoEventLog(string.Format("{0}行为",Welrera.Retail.Common.Helper.EnumHelper.GetEnumDescription(Business.Entity.OperatorEventLogEnum.CommandInvoke)), Business.Entity.OperatorEventLogEnum.CommandInvoke, null);
            }
        }
        private const string ExecutePrefix = "Execute_";
        private const string CanExecutePrefix = "CanExecute_";
    }
}
