namespace Player {
	public struct BuffQueryResult {
		public double BaseAmount;
		public double Additive;
		public double Multiplier;
		public double BaseAndBuffsTotal;
	}
}
