namespace Common.Phenomena.Models
{
	/// <summary>
	/// Holds one entry of the unit catalogue; Unit is the lookup key in UnitDetailsDictionary.
	/// </summary>
	public class UnitDetails
	{
		/// <summary>
		/// Well-Known-Text representation of the Unit of Measure (general).
		/// </summary>
		public string Unit { get; set; }

		/// <summary>
		/// Description of this Unit of Measure (general). 
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Preferred representation to use when displaying this Unit of Measure to non-technical end users.
		/// </summary>
		public string DisplayUnit { get; set; }

		/// <summary>
		/// Indicates if an implementation of the IUnitConversionService can provide conversion calculations between this Unit and another Unit.
		/// </summary>
		public bool IsConvertible { get; set; }
	}
}
