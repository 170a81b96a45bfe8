using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Base of every entity. LINQ to SQL listens to PropertyChanging for change tracking; views
    /// bind to PropertyChanged.
    /// </summary>
    public abstract class BusinessObject : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void RaisePropertyChanging(string propertyName)
        {
            PropertyChangingEventHandler handler = PropertyChanging;
            if (handler != null)
                handler(this, new PropertyChangingEventArgs(propertyName));
        }

        public virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gives the name of the property in the expression, e.g. "ID" for () => ID.
        /// </summary>
        protected static string GetMemberName<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
