/*
 * Holds the driver that the persistence layer forwards to. UseDriver rejects null, and Validate
 * throws InvalidOperationException while no driver has been set.
 */
using Jalvavik.Api.Persistance.Driver;

namespace Jalvavik.Api.Persistance
{
    public class ApiPersistanceLayerOptions
    {
        internal IApiPersistanceLayerDriver Driver { get; private set; }

        public void UseDriver(IApiPersistanceLayerDriver driver)
        {
            ArgumentNullException.ThrowIfNull(driver, nameof(driver));
            Driver = driver;
        }

        public void Validate()
        {
            if (Driver == null)
                throw new InvalidOperationException($"{nameof(Driver)} is null");
        }
    }
}
