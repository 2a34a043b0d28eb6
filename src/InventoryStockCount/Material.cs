/*
 * Carries one material line of a stock count: its code, name and unit for display, plus the
 * counted amount, the balance and their difference. Each value is a plain field behind a get/set
 * property, with no checks or defaults beyond null and zero.
 */
namespace InventoryStockCount
{
	public class Material
	{
		private string materialCode;
		private string materialName;
		private string materialUnitName;
		private decimal materialAmount;
		private decimal productDiscountAmount;
		private decimal diffAmount;

		public string MaterialCode
		{
			get { return materialCode; }
			set { materialCode = value; }
		}

		public string MaterialName
		{
			get { return materialName; }
			set { materialName = value; }
		}

		public string MaterialUnitName
		{
			get { return materialUnitName; }
			set { materialUnitName = value; }
		}

		/// <summary>The counted amount.</summary>
		public decimal MaterialAmount
		{
			get { return materialAmount; }
			set { materialAmount = value; }
		}

		/// <summary>The stock balance stored on a count line.</summary>
		public decimal ProductDiscountAmount
		{
			get { return productDiscountAmount; }
			set { productDiscountAmount = value; }
		}

		/// <summary>The counted amount less the balance.</summary>
		public decimal DiffAmount
		{
			get { return diffAmount; }
			// This setter stores the value as given, and nothing here recomputes it when
			// MaterialAmount or ProductDiscountAmount later change, so a caller that edits either
			// one must set this again.
			set { diffAmount = value; }
		}
	}
}
