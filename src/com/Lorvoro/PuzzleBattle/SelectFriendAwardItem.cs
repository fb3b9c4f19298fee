/*
 * A bindable list-row model holding an ID, a texture name and a rarity value. Each one is exposed
 * both as an EZData Property, for binding, and as a plain get/set that reads or writes through
 * that Property. The class has no behavior beyond holding these values.
 */
using UnityEngine;
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class SelectFriendAwardItem: Context
	{
		public SelectFriendAwardItem()
		{
		}

		private readonly Property<int> _privateIDProperty = new Property<int>();
		public Property<int> IDProperty
		{
			get { return this._privateIDProperty; }
		}
		
		public int ID
		{
			get
			{
				return this.IDProperty.GetValue();
			}
			set
			{
				this.IDProperty.SetValue(value);
			}
		}

		private readonly Property<string> _privatePetTextureNameProperty = new Property<string>();
		public Property<string> PetTextureNameProperty
		{
			get { return this._privatePetTextureNameProperty; }
		}
		
		public string PetTextureName
		{
			get
			{
				return this.PetTextureNameProperty.GetValue();
			}
			set
			{
				this.PetTextureNameProperty.SetValue(value);
			}
		}

		private readonly Property<int> _privatePetRareProperty = new Property<int>();
		public Property<int> PetRareProperty
		{
			get { return this._privatePetRareProperty; }
		}		
		
		public int PetRare
		{
			get
			{
				return this.PetRareProperty.GetValue();
			}
			set
			{
				this.PetRareProperty.SetValue(value);
			}
		}
	}
}
