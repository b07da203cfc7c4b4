using Metrics;

/// <summary>
/// Holds a resource name, a ScaledRect returned by Font(), and the payload bytes, all fixed at
/// construction; Payload() hands back the stored array itself.
/// </summary>
internal class EmbeddedResource
{
	private readonly string name;

	private readonly ScaledRect metrics;

	private readonly byte[] payload;

	internal EmbeddedResource(string name, ScaledRect metrics, byte[] payload)
	{
		this.name = name;
		this.metrics = metrics;
		this.payload = payload;
	}

	internal string ResourceName() =>
		this.name;

	internal ScaledRect Font() =>
		this.metrics;

	internal byte[] Payload() =>
		this.payload;
}
