/*
 * The encyclopedia's list readers. The book's entries are the rows of monsterCollectsData (the mob and
 * the field where it is found; its race and element are the mob's own, monsterData); an entry is
 * registered when the server's mob book list names the mob. The field, race and element lists are the
 * ones that the entries have, in number order; the filtered lists keep the entries of one of them.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace MobBook
{
	/// <summary>
	/// Creates the list readers. The race and element readers receive whichever mob list reader
	/// this factory created most recently, so CreateMobListAcquisition must run before them or they
	/// receive null.
	/// </summary>
	public class OperationFactory : IOperationFactory
	{
		public IFieldListAcquisition CreateFieldListAcquisition() { return new FieldListAcquisition(); }
		public IRaceListAcquisition CreateRaceListAcquisition() { return new RaceListAcquisition( this.mob_list ); }
		public IElementListAcquisition CreateElementListAcquisition() { return new ElementListAcquisition( this.mob_list ); }
		/// <summary>
		/// Stores the new reader in mob_list as well as returning it; a second call replaces the
		/// reader that later race and element readers receive.
		/// </summary>
		public IMobListAcquisiton CreateMobListAcquisition() { return this.mob_list = new MobListAcquisition(); }
		/// <summary>
		/// The filtered readers come back without their link to the list of all mobs; Operations
		/// sets all_mob_list_acquisition afterwards.
		/// </summary>
		public IFilteringFieldMobListAcquisition CreateFilteringFieldMobListAcquisition() { return new FilteringFieldMobListAcquisition(); }
		public IFilteringRaceMobListAcquisition CreateFilteringRaceMobListAcquisiton() { return new FilteringRaceMobListAcquisition(); }
		public IFilteringElementMobListAcquisition CreateFilteringElementMobListAcquisition() { return new FilteringElementMobListAcquisition(); }

		private IMobListAcquisiton mob_list;
	}

	public class MobListAcquisition : IMobListAcquisiton
	{
		/// <summary>
		/// Starts as an empty array, so readers see no mobs until Update has finished.
		/// </summary>
		public MobBar.BarMetaData[] mobs { get; private set; } = new MobBar.BarMetaData[0];

		public Coroutine UpdateStart( Action dst )
		{
			// Runs Update as a coroutine through CommonUtilBase and returns it so that callers can
			// yield on it.
			return CommonUtilBase.StartCoroutine( Update( dst ) );
		}

		private IEnumerator Update( Action dst )
		{
			MobBookListGetResponse.MobInfo[] infos = new MobBookListGetResponse.MobInfo[0];
			// Waits for the server's mob book list; the callback ignores the result and keeps the
			// list.
			yield return CommonApi.MobBookListGetAll( ( result, list ) => infos = list );
			// Builds one row per monsterCollectsData entry, so a mob found in two fields gives two
			// rows, each with its own field_id.
			mobs = GlobalResources.GLOBAL_RESOURCES.monsterCollectsData.elements.Select( entry => {
				Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find( entry.monster_no );
				// When monsterData has no such mob, race_id becomes 0 and element_type becomes
				// NORMAL. is_register is true when any server entry has the same monster id; for
				// example, entries for mobs 3 and 7 with a server list that names 7 give 3
				// unregistered and 7 registered.
				return new MobBar.BarMetaData {
					monster_id = entry.monster_no,
					field_id = entry.field_no,
					race_id = monster != null ? ( byte )monster.race : ( byte )0,
					element_type = monster != null ? ( ElementType )monster.def_element_no : ElementType.NORMAL,
					is_register = infos.Any( info => info.monster_id == entry.monster_no ),
				};
			} ).ToArray();
			// Called after mobs has been replaced, so the callback sees the finished list.
			dst();
		}
	}

	public class FieldListAcquisition : IFieldListAcquisition
	{
		public FieldBar.BarMetaData[] fields { get; private set; } = new FieldBar.BarMetaData[0];
		/// <summary>
		/// Must be set before Update, which calls FilteringField on it for each field id.
		/// </summary>
		public IFilteringFieldMobListAcquisition field_mob_list { private get; set; }

		public void Update()
		{
			// Takes each distinct field number in ascending order; for example, entries in fields
			// 5, 2, 5 give ids 2 and 5. Each id refilters the shared filtered reader, so after
			// Update it holds the last field's mobs. The counts come from the mob list, so this
			// must run after that list has loaded.
			fields = GlobalResources.GLOBAL_RESOURCES.monsterCollectsData.elements.Select( entry => entry.field_no ).Distinct().OrderBy( id => id ).Select( id => {
				field_mob_list.FilteringField( id );
				// mob_count counts the field's rows and register_count counts the registered ones;
				// for example, 4 rows with 1 registered show 1/4.
				return new FieldBar.BarMetaData { id = id, mob_count = field_mob_list.mobs.Length, register_count = field_mob_list.register_count };
			} ).ToArray();
		}
	}

	public class RaceListAcquisition : IRaceListAcquisition
	{
		/// <summary>
		/// The reader of all mobs; races are taken from its current mobs, so Update must run after
		/// that reader has loaded.
		/// </summary>
		private readonly IMobListAcquisiton m_mob_list;
		public RaceBar.BarMetaData[] races { get; private set; } = new RaceBar.BarMetaData[0];

		public RaceListAcquisition( IMobListAcquisiton mob_list ) { m_mob_list = mob_list; }

		public void Update()
		{
			// Distinct race ids in ascending order; for example, mobs of races 3, 1, 3 give bars
			// for 1 and 3.
			races = m_mob_list.mobs.Select( mob => mob.race_id ).Distinct().OrderBy( id => id ).Select( id => new RaceBar.BarMetaData { race_id = id } ).ToArray();
		}
	}

	public class ElementListAcquisition : IElementListAcquisition
	{
		private readonly IMobListAcquisiton m_mob_list;
		public ElementBar.BarMetaData[] elements { get; private set; } = new ElementBar.BarMetaData[0];

		public ElementListAcquisition( IMobListAcquisiton mob_list ) { m_mob_list = mob_list; }

		public void Update()
		{
			// Distinct element types, ordered by enum value.
			elements = m_mob_list.mobs.Select( mob => mob.element_type ).Distinct().OrderBy( type => type ).Select( type => new ElementBar.BarMetaData { element_type = type } ).ToArray();
		}
	}

	public class FilteringFieldMobListAcquisition : IFilteringFieldMobListAcquisition
	{
		public IMobListAcquisiton all_mob_list_acquisition { private get; set; }
		public MobBar.BarMetaData[] mobs { get; private set; } = new MobBar.BarMetaData[0];
		/// <summary>
		/// Counted from the current mobs each time it is read, so it follows the last
		/// FilteringField call.
		/// </summary>
		public int register_count { get { return mobs.Count( mob => mob.is_register ); } }

		public void FilteringField( int field_no )
		{
			// Replaces mobs with the rows of the given field from the list of all mobs; a field id
			// that no row has gives an empty array.
			mobs = all_mob_list_acquisition.mobs.Where( mob => mob.field_id == field_no ).ToArray();
		}
	}

	public class FilteringRaceMobListAcquisition : IFilteringRaceMobListAcquisition
	{
		public IMobListAcquisiton all_mob_list_acquisition { private get; set; }
		public MobBar.BarMetaData[] mobs { get; private set; } = new MobBar.BarMetaData[0];

		public void FilteringRace( byte race_id )
		{
			// Same as the field filter, matched on race_id; an unknown race gives an empty array.
			mobs = all_mob_list_acquisition.mobs.Where( mob => mob.race_id == race_id ).ToArray();
		}
	}

	public class FilteringElementMobListAcquisition : IFilteringElementMobListAcquisition
	{
		public IMobListAcquisiton all_mob_list_acquisition { private get; set; }
		public MobBar.BarMetaData[] mobs { get; private set; } = new MobBar.BarMetaData[0];

		public void FilteringElement( ElementType element_type )
		{
			// Same as the field filter, matched on element_type.
			mobs = all_mob_list_acquisition.mobs.Where( mob => mob.element_type == element_type ).ToArray();
		}
	}
}
