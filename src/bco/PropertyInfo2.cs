namespace bco
{
	/// <summary>
	/// The properties read for a section, kept as the text of their attributes (agmi to agmx);
	/// agmu is the colour they give.
	/// </summary>
	internal class PropertyInfo2
	{
		internal string agmi;
		internal string agmj;
		internal string agmk;
		internal string agml;
		internal string agmm;
		internal string agmn;
		internal string agmo;
		internal string agmp;
		internal string agmq;
		internal string agmr;
		internal string agms;
		internal string agmt;
		internal System.Drawing.Color agmu;
		internal string agmv;
		internal string agmw;
		internal string agmx;
	}
}
