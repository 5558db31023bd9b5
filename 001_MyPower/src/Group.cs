/*
 * Defines bindable group and item models for Xamarin.Forms lists. Group, Group2, Group3 and Group4
 * are each an ObservableCollection of their own item type. Each also carries a Name, a ShortName
 * and an Expanded flag. Setting Expanded raises change notifications for both Expanded and
 * StateIcon, so a bound header can swap between the expanded and collapsed images.
 * NameWithItemCount formats the name with NameCount, which is a plain settable number the caller
 * keeps up to date. Item and Company are read-only records set through their constructors, and
 * PersonList is a headed list of Person that exposes itself as Persons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;

namespace MyPower
{
    /// <summary>
    /// Immutable after construction: both values come only through the constructor, because the
    /// setters are private.
    /// </summary>
    public class Item
    {
        public string Title { get; private set; }
        public string Description { get; private set; }

        public Item(string title, string description)
        {
            Title = title;
            Description = description;
        }
    }

    /// <summary>
    /// Group header and item collection in one object, so a grouped list can bind to the group for
    /// its header and enumerate it for rows; unlike the other groups it has no NameWithItemCount.
    /// </summary>
    public class Group2 : ObservableCollection<Item2>, INotifyPropertyChanged
    {
        public string Name { get; private set; }
        public string ShortName { get; private set; }

        private bool _expanded;
        public bool Expanded {
            get {
                return _expanded;
            }
            set {
                // The equality guard stops a repeated assignment of the same value from raising
                // events. On a real change both Expanded and StateIcon are raised, because
                // StateIcon is computed from Expanded and has no setter of its own to announce it.
                if (_expanded != value) {
                    _expanded = value;
                    OnPropertyChanged("Expanded");
                    OnPropertyChanged("StateIcon");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises this class's PropertyChanged with the given name; the null-conditional call does
        /// nothing while there are no subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Derived image name: true gives expanded.png, false gives collapsed.png.
        /// </summary>
        public string StateIcon {
            get {
                return Expanded ? "expanded.png" : "collapsed.png";
            }
        }

        /// <summary>
        /// Not linked to the collection's Count; it holds whatever number the caller assigns.
        /// </summary>
        public int NameCount { get; set; }
        public Group2(string Name, string ShortName, bool expanded = true)
        {
            this.Name = Name;
            this.ShortName = ShortName;
            // Goes through the property rather than the field. With the default expanded = true
            // the flag flips from false and events are raised, while expanded = false leaves it
            // unchanged and raises nothing.
            this.Expanded = expanded;
        }
    }

    public class Group3 : ObservableCollection<Item3>, INotifyPropertyChanged
    {
        public string Name { get; private set; }
        public string NameWithItemCount
        {
            // For Name "Bills" and NameCount 3 this yields "Bills (3)". Changing NameCount raises
            // no notification for this property, so a bound label shows the new count only when it
            // is read again.
            get { return String.Format("{0} ({1})", Name, NameCount); }
        }
        public string ShortName { get; private set; }
        private bool _expanded;

        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged("Expanded");
                    OnPropertyChanged("StateIcon");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string StateIcon
        {
            get { return Expanded ? "expanded.png" : "collapsed.png"; }
        }

        public int NameCount { get; set; }

        public Group3(string Name, string ShortName, bool expanded = true)
        {
            this.Name = Name;
            this.ShortName = ShortName;
            this.Expanded = expanded;
        }
    }

    public class Group4 : ObservableCollection<Item4>, INotifyPropertyChanged
    {
        public string Name { get; private set; }
        public string NameWithItemCount
        {
            get { return String.Format("{0} ({1})", Name, NameCount); }
        }
        public string ShortName { get; private set; }
        private bool _expanded;

        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged("Expanded");
                    OnPropertyChanged("StateIcon");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string StateIcon
        {
            get { return Expanded ? "expanded.png" : "collapsed.png"; }
        }

        public int NameCount { get; set; }

        public Group4(string Name, string ShortName, bool expanded = true)
        {
            this.Name = Name;
            this.ShortName = ShortName;
            this.Expanded = expanded;
        }
    }

    /// <summary>
    /// Same shape as Group3 and Group4 but holding Item records; a header can bind to Name,
    /// ShortName or NameWithItemCount.
    /// </summary>
    public class Group : ObservableCollection<Item>, INotifyPropertyChanged
    {
        public string Name { get; private set; }
        public string NameWithItemCount
        {
            get { return String.Format("{0} ({1})", Name, NameCount); }
        }
        public string ShortName { get; private set; }
        private bool _expanded;

        public bool Expanded {
            get 
            {
                return _expanded;
            }
            set {
                if(_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged("Expanded");
                    OnPropertyChanged("StateIcon");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string StateIcon {
            get { return Expanded ? "expanded.png" : "collapsed.png"; }
        }

        public int NameCount { get; set; }

        public Group(string Name, string ShortName, bool expanded = true)
        {
            this.Name = Name;
            this.ShortName = ShortName;
            this.Expanded = expanded;
        }
    }

    /// <summary>
    /// Read-only record of a title, a description and a month, all kept as strings and fixed by the
    /// constructor.
    /// </summary>
    public class Company
    {
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string Month { get; private set; }

        public Company(string title, string description, string month)
        {
            Title = title;
            Description = description;
            Month = month;
        }
    }

    /// <summary>
    /// A List&lt;Person&gt; that also carries a Heading, so one object can serve as a titled
    /// section.
    /// </summary>
    public class PersonList : List<Person>
    {
        public string Heading { get; set; }
        public List<Person> Persons
        {
            // Returns the list itself rather than a copy, so adding to the PersonList and reading
            // Persons see the same items.
            get { return this; }
        }
    }

}
