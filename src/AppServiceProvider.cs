/*
 * Keeps one service object per type, so callers can register, look up and remove services by type.
 * AddService first rejects a null type or null service, and any object that is not an instance of
 * the type, before storing it.
 */
using System;
using System.Collections.Generic;

namespace CarRacing
{
    public class AppServiceProvider : IServiceProvider
    {
        # region IServiceProvider Members

        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type serviceType, object service)
        {
            //validate parameters

            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            if (!serviceType.IsAssignableFrom(service.GetType()))
            {
                throw new ArgumentException("service does not match the specified serviceType");
            }

            // Dictionary.Add throws ArgumentException if a service is already registered for this
            // type, so it must be removed before a new one can replace it.
            services.Add(serviceType, service);
        }

        public object GetService(Type serviceType)
        {
            //validate parameters

            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            //return service
            return services[serviceType];
        }

        public void RemoveService(Type serviceType)
        {
            //validate parameters

            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            //remove service
            services.Remove(serviceType);
        }

        # endregion
    }

}
