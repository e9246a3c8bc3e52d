using System;
using System.Collections;
using System.Collections.Generic;

namespace ObroTo.Collection
{
    /// <summary>
    /// Optimized implementation for Lists that contain only Reference variables. Used for memory constrained environments.
    /// Instead of a ListBox we used a list with 4-5 elements, which is much more optimized (Primarily because of disposal of resources)
    /// Why not use Hashtable to create KeyValuePairs for this purpose? We wanted to save the overhead of additional memory as we
    /// still need to use the ValueProperty for the same purpose.
    /// </summary>
    public class ObjectCollection : CollectionBase
    {
        /// <summary>
        /// Handler for changes done to the actual collection.
        /// </summary>
        /// <param name="sender">Collection that changed</param>
        /// <param name="listItem">Item added or removed</param>
        public delegate void ListAlterEventHandler ( object sender, object listItem );
        /// <summary>
        /// The Add method below does not raise ElementAdded, and nothing shown raises
        /// ElementRemoved. Only subclasses that call the protected helpers fire them.
        /// </summary>
        public ObjectCollection()
        {
        }

        /// <summary>
        /// Add a listener to notify when an element is added to the collection.
        /// </summary>
        public event ListAlterEventHandler ElementAdded;

        /// <summary>
        /// Add a listener to notify when an element is removed from the collection.
        /// </summary>
        public event ListAlterEventHandler ElementRemoved;

        public void Add ( object listItem )
        {
            // Nulls and duplicates are allowed. CollectionBase does its own validation through its
            // On* hooks.
            base.List.Add ( listItem );
        }
        public bool Contains(object listItem)
        {
            // Contains uses Equals on each item, so an overridden Equals decides what counts as a
            // match.
            return base.List.Contains(listItem);
        }

        /// <summary>
        /// Handle the addition of an element to the list
        /// </summary>
        /// <param name="listItem">List item.</param>
        protected void OnElementAdded ( object listItem )
        {
            // Does nothing when there are no subscribers.
            if ( ElementAdded != null )
            {
                ElementAdded ( this, listItem );
            }

        }
        /// <summary>
        /// Handle the removal of an element to the list
        /// </summary>
        /// <param name="listItem">List item.</param>
        protected void OnElementRemoved ( object listItem )
        {
            if ( ElementRemoved != null )
            {
                ElementRemoved ( this, listItem );
            }
        }
    }
}
