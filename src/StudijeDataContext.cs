/*
 * Maps the STUDIJE database for LINQ to SQL: a DataContext subclass exposes the Prijave and
 * Studenti tables, and two entity classes map their columns through attributes that a shared
 * AttributeMappingSource reads. Every constructor passes a connection and a mapping source to the
 * base class and then calls the OnCreated hook, and the parameterless one takes its connection
 * string from the application settings. Queries built on the table properties run as SQL when
 * enumerated and fill entity instances through the Storage fields. Studenti raises property-change
 * events that the context can use for change tracking, while Prijave only stores values.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;
using System;

namespace Linq___1
{
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="STUDIJE")]
	public partial class StudijeDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// One source serves every context built without an explicit one, so the mapping read from
		/// the attributes is shared.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Partial hook; with no implementing declaration its calls are removed, so the
		/// constructors pay nothing for it.
		/// </summary>
		partial void OnCreated();
		
        #pragma warning disable 1591
		public StudijeDataContext() : 
				base(global::Linq___1.Properties.Settings.Default.STUDIJEConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public StudijeDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public StudijeDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// The mappingSource parameter hides the static field, so the caller's source is used
		/// instead of the shared one.
		/// </summary>
		public StudijeDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public StudijeDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		#pragma warning restore 1591


        /// <summary>
        /// Each access asks the context for its table object, and a Where or join composed on it
        /// stays a query until enumerated.
        /// </summary>
        public System.Data.Linq.Table<Prijave> Prijaves
		{
			get
			{
				return this.GetTable<Prijave>();
			}
		}
		
		public System.Data.Linq.Table<Studenti> Studentis
		{
			get
			{
				return this.GetTable<Studenti>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Prijave")]
	public partial class Prijave
	{
		/// <summary>
		/// These are the Storage fields named in the column attributes; LINQ to SQL writes query
		/// results straight into them, bypassing the setters.
		/// </summary>
		private System.Nullable<short> _Spred;
		
		private System.Nullable<short> _Indeks;
		
		private System.Nullable<short> _Upisan;
		
		private System.Nullable<short> _Snast;
		
		private System.DateTime _Datump;
		
		private System.Nullable<short> _Ocena;
		
		partial void OnCreated();

        public Prijave()
		{
			OnCreated();
        }
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Spred", DbType="SmallInt")]
		public System.Nullable<short> Spred
		{
			get
			{
				return this._Spred;
			}
			set
			{
				// Assigns only on a real change, and no hooks or events run here, unlike the
				// Studenti setters.
				if ((this._Spred != value))
				{
					this._Spred = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Indeks", DbType="SmallInt")]
		public System.Nullable<short> Indeks
		{
			get
			{
				return this._Indeks;
			}
			set
			{
				if ((this._Indeks != value))
				{
					this._Indeks = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Upisan", DbType="SmallInt")]
		public System.Nullable<short> Upisan
		{
			get
			{
				return this._Upisan;
			}
			set
			{
				if ((this._Upisan != value))
				{
					this._Upisan = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Snast", DbType="SmallInt")]
		public System.Nullable<short> Snast
		{
			get
			{
				return this._Snast;
			}
			set
			{
				if ((this._Snast != value))
				{
					this._Snast = value;
				}
			}
		}
		
		/// <summary>
		/// This is the only NOT NULL column of Prijave, so it maps to a non-nullable DateTime.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Datump", DbType="DateTime NOT NULL")]
		public System.DateTime Datump
		{
			get
			{
				return this._Datump;
			}
			set
			{
				if ((this._Datump != value))
				{
					this._Datump = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Ocena", DbType="SmallInt")]
		public System.Nullable<short> Ocena
		{
			get
			{
				return this._Ocena;
			}
			set
			{
				if ((this._Ocena != value))
				{
					this._Ocena = value;
				}
			}
		}
    }
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Studenti")]
	public partial class Studenti : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One args object is reused for every PropertyChanging raise, so handlers learn that the
		/// entity is changing but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private short _Indeks;
		
		private short _Upisan;
		
		private string _Imes;
		
		private string _Mesto;
		
		private System.Nullable<System.DateTime> _Datr;
		
		private System.Nullable<short> _Ssmer;
		
		/// <summary>
		/// Per-property hooks that another declaration of this partial class can implement; calls
		/// to unimplemented ones are removed.
		/// </summary>
		partial void OnCreated();
		partial void OnIndeksChanging(short value);
		partial void OnIndeksChanged();
		partial void OnUpisanChanging(short value);
		partial void OnUpisanChanged();
		partial void OnImesChanging(string value);
		partial void OnImesChanged();
		partial void OnMestoChanging(string value);
		partial void OnMestoChanged();
		partial void OnDatrChanging(System.Nullable<System.DateTime> value);
		partial void OnDatrChanged();
		partial void OnSsmerChanging(System.Nullable<short> value);
		partial void OnSsmerChanged();

        public Studenti()
		{
			OnCreated();
        }
		
		/// <summary>
		/// Indeks and Upisan together form the primary key, the same pair Program joins on.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Indeks", DbType="SmallInt NOT NULL", IsPrimaryKey=true)]
		public short Indeks
		{
			get
			{
				return this._Indeks;
			}
			set
			{
				// Skipping equal values avoids needless events. The order is the hook, then the
				// changing notice before the field moves so a tracker can still read the old
				// value, then the assignment, the changed notice by name, and last the after hook.
				if ((this._Indeks != value))
				{
					this.OnIndeksChanging(value);
					this.SendPropertyChanging();
					this._Indeks = value;
					this.SendPropertyChanged("Indeks");
					this.OnIndeksChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Upisan", DbType="SmallInt NOT NULL", IsPrimaryKey=true)]
		public short Upisan
		{
			get
			{
				return this._Upisan;
			}
			set
			{
				if ((this._Upisan != value))
				{
					this.OnUpisanChanging(value);
					this.SendPropertyChanging();
					this._Upisan = value;
					this.SendPropertyChanged("Upisan");
					this.OnUpisanChanged();
				}
			}
		}
		
		/// <summary>
		/// Char(25) is fixed-length, so names read back can carry trailing spaces.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Imes", DbType="Char(25)")]
		public string Imes
		{
			get
			{
				return this._Imes;
			}
			set
			{
				if ((this._Imes != value))
				{
					this.OnImesChanging(value);
					this.SendPropertyChanging();
					this._Imes = value;
					this.SendPropertyChanged("Imes");
					this.OnImesChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Mesto", DbType="Char(30)")]
		public string Mesto
		{
			get
			{
				return this._Mesto;
			}
			set
			{
				if ((this._Mesto != value))
				{
					this.OnMestoChanging(value);
					this.SendPropertyChanging();
					this._Mesto = value;
					this.SendPropertyChanged("Mesto");
					this.OnMestoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Datr", DbType="DateTime")]
		public System.Nullable<System.DateTime> Datr
		{
			get
			{
				return this._Datr;
			}
			set
			{
				if ((this._Datr != value))
				{
					this.OnDatrChanging(value);
					this.SendPropertyChanging();
					this._Datr = value;
					this.SendPropertyChanged("Datr");
					this.OnDatrChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Ssmer", DbType="SmallInt")]
		public System.Nullable<short> Ssmer
		{
			get
			{
				return this._Ssmer;
			}
			set
			{
				if ((this._Ssmer != value))
				{
					this.OnSsmerChanging(value);
					this.SendPropertyChanging();
					this._Ssmer = value;
					this.SendPropertyChanged("Ssmer");
					this.OnSsmerChanged();
				}
			}
		}

        public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanging only when a handler is attached; with none, a set just stores
		/// the value.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds fresh args carrying the property name, unlike the shared args used for
		/// PropertyChanging.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
