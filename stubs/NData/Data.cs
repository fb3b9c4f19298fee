// Stand-in for the NData plug-in: the data side (Context, Property, Property<T>, Collection, Collection<T>) in namespace EZData.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace EZData
{
    /// <summary>
    /// A value that tells its listeners when it changes.
    /// </summary>
    public abstract class Property
    {
        public event NotifyPropertyChanged OnChange;

        public abstract object GetValueAsObject();

        protected void RaiseOnChange()
        {
            if (OnChange != null)
            {
                OnChange();
            }
        }
    }

    public class Property<T> : Property
    {
        private T mValue;

        public Property()
        {
        }

        public Property(T value)
        {
            mValue = value;
        }

        public T GetValue()
        {
            return mValue;
        }

        /// <summary>
        /// Raises OnChange when the value differs from the one held.
        /// </summary>
        public void SetValue(T value)
        {
            if (EqualityComparer<T>.Default.Equals(mValue, value))
            {
                return;
            }
            mValue = value;
            RaiseOnChange();
        }

        public override object GetValueAsObject()
        {
            return mValue;
        }
    }

    /// <summary>
    /// A list of row contexts that tells its listeners of each insert, removal and clear.
    /// </summary>
    public abstract class Collection
    {
        public event ItemInsertDelegate OnItemInsert;
        public event ItemRemoveDelegate OnItemRemove;
        public event ItemsClearDelegate OnItemsClear;

        public abstract int Count { get; }

        public abstract Context GetBaseItem(int index);

        protected void Inserted(int position, Context item)
        {
            if (OnItemInsert != null)
            {
                OnItemInsert(position, item);
            }
        }

        protected void Removed(int position)
        {
            if (OnItemRemove != null)
            {
                OnItemRemove(position);
            }
        }

        protected void Cleared()
        {
            if (OnItemsClear != null)
            {
                OnItemsClear();
            }
        }
    }

    /// <summary>
    /// Rows are not selected here (nothing selects them), so the auto-select flag is not kept.
    /// </summary>
    public class Collection<T> : Collection where T : Context
    {
        private readonly List<T> mItems = new List<T>();

        public Collection(bool autoSelect)
        {
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// The row at the index; null when there is none.
        /// </summary>
        public T GetItem(int index)
        {
            return index >= 0 && index < mItems.Count ? mItems[index] : null;
        }

        public override Context GetBaseItem(int index)
        {
            return GetItem(index);
        }

        public void Add(T item)
        {
            Insert(mItems.Count, item);
        }

        public void Insert(int position, T item)
        {
            mItems.Insert(position, item);
            Inserted(position, item);
        }

        public void Remove(int position)
        {
            mItems.RemoveAt(position);
            Removed(position);
        }

        public void Clear()
        {
            mItems.Clear();
            Cleared();
        }
    }

    /// <summary>
    /// The base of every data context. A path names its members: "Name" is the NameProperty
    /// member, "Sub.Name" goes through the member Sub (or the value of SubProperty), and a number
    /// is a row of a collection ("Rows.0.Name").
    /// </summary>
    public class Context
    {
        /// <summary>
        /// The context that holds the last part of the path, and that part; null when a step of
        /// the path is missing. Each Property and Collection passed on the way is given to visit.
        /// </summary>
        public Context FindOwner(string path, out string last, Action<object> visit = null)
        {
            string[] parts = (path ?? "").Split('.');
            object node = this;
            for (int i = 0; i < parts.Length - 1 && node != null; i++)
            {
                Collection collection = node as Collection;
                int index;
                if (collection != null && int.TryParse(parts[i], out index))
                {
                    node = collection.GetBaseItem(index);
                    continue;
                }
                Property property = GetMember(node, parts[i] + "Property") as Property;
                object member = property != null ? property.GetValueAsObject() : GetMember(node, parts[i]);
                if (visit != null && property != null)
                {
                    visit(property);
                }
                if (visit != null && member is Collection)
                {
                    visit(member);
                }
                node = member;
            }
            last = parts[parts.Length - 1];
            return node as Context;
        }

        public Property FindProperty(string path, Action<object> visit = null)
        {
            string last;
            Context owner = FindOwner(path, out last, visit);
            return owner == null ? null : GetMember(owner, last + "Property") as Property;
        }

        /// <summary>
        /// The public method without parameters that the path names, bound to its context.
        /// </summary>
        public Command FindCommand(string path, Action<object> visit = null)
        {
            string last;
            Context owner = FindOwner(path, out last, visit);
            MethodInfo method = owner == null ? null
                : owner.GetType().GetMethod(last, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            return method == null || method.ReturnType != typeof(void) ? null
                : (Command)Delegate.CreateDelegate(typeof(Command), owner, method);
        }

        private static object GetMember(object owner, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, flags);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property.GetValue(owner, null);
                }
                FieldInfo field = type.GetField(name, flags);
                if (field != null)
                {
                    return field.GetValue(owner);
                }
            }
            return null;
        }
    }
}
