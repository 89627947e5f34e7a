/*
 * Runs when a buyable seed row is picked and passes its seed id to the seed set it was constructed
 * with; nothing else happens here.
 */
using UnityEngine;

namespace GuildRoomField{
	public class SeedBuyBarCommand : IBarCommand{
		//シードセット
		ISelectSeedSet m_seed_set;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="seed_set">シードセット.</param>
		public SeedBuyBarCommand(ISelectSeedSet seed_set){
			m_seed_set = seed_set;
		}

		public void Execute(BarBase bar){
			SeedBuyBar.BarMetaData meta_data = (SeedBuyBar.BarMetaData)bar.MetaData;
			m_seed_set.SetSeedInfo(meta_data.seed_id);
		}
	}
}
