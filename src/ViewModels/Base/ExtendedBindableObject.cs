/*
 * Lets view models raise property change notifications by naming a property through a lambda such
 * as () => Vouchers. The name is then taken from the expression rather than from a string literal.
 * GetMemberInfo extracts the member from the lambda body, and RaisePropertyChanged passes its name
 * to BindableObject.OnPropertyChanged.
 */
using System;
using System.Linq.Expressions;

using Xamarin.Forms;

namespace ObroTra.ViewModels.Base
{
    /// <summary>
    /// Bindable object.
    /// </summary>
    public abstract class ExtendedBindableObject : BindableObject
    {
        /// <summary>
        /// Raised the property changed.
        /// </summary>
        /// <returns>The property changed.</returns>
        /// <param name="property">Property.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        System.Reflection.MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression memberExpression;
            var lambdaExpression = (LambdaExpression)expression;

            // A body wrapped in a conversion, such as a value-type property read as object,
            // arrives as a UnaryExpression whose Operand holds the member. Any other body that is
            // not a member access, such as a method call, makes the cast throw
            // InvalidCastException.
            if (lambdaExpression.Body is UnaryExpression)
            {
                memberExpression = (MemberExpression)((UnaryExpression)lambdaExpression.Body).Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambdaExpression.Body;
            }
            return memberExpression.Member;
        }
    }
}
