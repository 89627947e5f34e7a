/*
 * The encyclopedia's shared list readers, made once by an IOperationFactory and read by the window
 * builders through UIFactory.operations. The filtered lists read from the one list of all mobs, and
 * the field list hands its filtered list on so that it can count the registered mobs of a field.
 */
namespace MobBook
{
	public class Operations
	{
		public IFieldListAcquisition field_list_acquisition { get; private set; }
		public IRaceListAcquisition race_list_acquisition { get; private set; }
		public IElementListAcquisition element_list_acquisition { get; private set; }
		public IMobListAcquisiton mob_list_acquisition { get; private set; }
		public IFilteringFieldMobListAcquisition filtering_field_mob_list_acquisition { get; private set; }
		public IFilteringRaceMobListAcquisition filtering_race_mob_list_acquisition { get; private set; }
		public IFilteringElementMobListAcquisition filtering_element_mob_list_acquisition { get; private set; }

		public void CreateOperations( IOperationFactory factory )
		{
			mob_list_acquisition = factory.CreateMobListAcquisition();
			filtering_field_mob_list_acquisition = factory.CreateFilteringFieldMobListAcquisition();
			filtering_race_mob_list_acquisition = factory.CreateFilteringRaceMobListAcquisiton();
			filtering_element_mob_list_acquisition = factory.CreateFilteringElementMobListAcquisition();
			filtering_field_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
			filtering_race_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
			filtering_element_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;

			field_list_acquisition = factory.CreateFieldListAcquisition();
			field_list_acquisition.field_mob_list = filtering_field_mob_list_acquisition;
			race_list_acquisition = factory.CreateRaceListAcquisition();
			element_list_acquisition = factory.CreateElementListAcquisition();
		}
	}
}
