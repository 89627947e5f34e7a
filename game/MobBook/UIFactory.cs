/*
 * Runs the encyclopedia: Start reads the list of all mobs from the server, fills the field, race
 * and element lists from it and opens the menu. Each Create method builds one window through its
 * builder; finished runs when the menu is closed.
 */
using System;
using UnityEngine;

namespace MobBook
{
	public class UIFactory
	{
		/// <summary>
		/// The single set of list readers that every builder made by this factory reads and
		/// refilters.
		/// </summary>
		public Operations operations { get; private set; }

		public Action finished { get; private set; }

		public UIFactory( IOperationFactory operation_factory, Action finished )
		{
			operations = new Operations();
			// The readers are linked here, before Start, so the filtered readers and the list
			// readers all point at the same mob list.
			operations.CreateOperations( operation_factory );
			this.finished = finished;
		}

		public Coroutine Start()
		{
			// The field, race and element lists are built in the callback after the mob list has
			// loaded, because all three read it; the menu opens after they are filled.
			return operations.mob_list_acquisition.UpdateStart(() => {
				operations.field_list_acquisition.Update();
				operations.race_list_acquisition.Update();
				operations.element_list_acquisition.Update();
				CreateMenuWindow();
			});
		}

		public void CreateMenuWindow()
		{
			IMenuWindowBuilder builder = new MenuWindowBuilder( this );
			// The window is made first because every later setter works on it.
			builder.CreateWindow();
			builder.SetFieldButtonCommand();
			builder.SetRaceButtonCommand();
			builder.SetElementButtonCommand();
			builder.SetCloseButtonCommand();
		}

		public void CreateFieldSelectWindow()
		{
			IFieldSelectWindowBuilder builder = new FieldSelectWindowBuilder( this );
			builder.CreateWindow();
			builder.SetFieldBarCommand();
			builder.SetBackButtonCommand();
			builder.SetFields();
		}

		public void CreateRaceSelectWindow()
		{
			IRaceSelectWindowBuilder builder = new RaceSelectWindowBuilder( this );
			builder.CreateWindow();
			builder.SetRaceBarCommand();
			builder.SetBackButtonCommand();
			builder.SetRaces();
		}

		public void CreateElementSelectWindow()
		{
			IElementSelectWindowBuilder builder = new ElementSelectWindowBuilder( this );
			builder.CreateWindow();
			builder.SetElementBarCommand();
			builder.SetBackButtonCommand();
			builder.SetElements();
		}

		public void CreateFieldFilterMobListWindow( int field_id )
		{
			CreateMobListWindow( new FieldFilterMobListWindowBuilder( this, field_id ) );
		}

		public void CreateRaceFilterMobListWindow( byte race_id )
		{
			CreateMobListWindow( new RaceFilterMobListWindowBuilder( this, race_id ) );
		}

		public void CreateElementFilterMobListWindow( ElementType element_type )
		{
			CreateMobListWindow( new ElementFilterMobListWindowBuilder( this, element_type ) );
		}

		/// <summary>
		/// All three mob list builders use this order: the window, the title, the mobs (which
		/// refilters the shared reader), then the back command.
		/// </summary>
		private void CreateMobListWindow( IMobListWindowBuilder builder )
		{
			builder.CreateWindow();
			builder.SetLeftTitleText();
			builder.SetMobs();
			builder.SetBackButtonCommand();
		}
	}
}
