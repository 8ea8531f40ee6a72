using System.Collections.Generic;
using Multi.Scripting.Dto;

namespace Multi.Scripting.Services
{
    /// <summary>
    /// Provides crud access to persisted values.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Adds a namespace.
        /// </summary>
        /// <param name="namespaceName">The name of the namespace to add.</param>
        void AddNamespace(string namespaceName);

        /// <summary>
        /// Deletes a namespace and all its values and functions.<br />
        /// Defining functions and values in a deleted namespace is no longer possible.<br />
        /// Adding a namespace with the same name will overwrite everything defined in the previous one.
        /// </summary>
        /// <param name="namespaceName">The name of the namespace to delete.</param>
        void DeleteNamespace(string namespaceName);

        /// <summary>
        /// Gets all stored values from a namespace.
        /// </summary>
        /// <param name="namespaceName">The namespace to get all values of.</param>
        /// <returns>A dictionary containing the all the stored values in the namespace by their unique identifiers.</returns>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        IReadOnlyDictionary<string, Value> GetAllValues(string namespaceName);

        /// <summary>
        /// Gets all stored values in a namespace whose names occur in the specified list.
        /// </summary>
        /// <param name="namespaceName">The namespace to get the values of.</param>
        /// <param name="valueNames">A list of value names whose buffers should be returned.</param>
        /// <returns>
        /// A list containing the stored values in the namespace by their unique identifiers.<br />
        /// Any names that didn't match up to any persisted value will be missing from the returned list,
        /// so always check the length of the returned list.
        /// </returns>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        IReadOnlyCollection<Value> GetValues(string namespaceName, IEnumerable<string> valueNames);

        /// <summary>
        /// Adds or updates multiple values.<br />
        /// If a value with the same unique identifier and namespace already exist, it will be overwritten
        /// and updated with the new data.
        /// </summary>
        /// <param name="namespaceName">The namespace whose values to set.</param>
        /// <param name="values">The values to persists.</param>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        void SetValues(string namespaceName, IEnumerable<KeyValuePair<string, Value>> values);

        /// <summary>
        /// Deletes multiple values from a namespace using their unique identifiers.
        /// If  a value with the same unique identifier exist in another namespaces, it will not be deleted.
        /// If a value with a specified unique identifier doesn't exist, it will be ignored.
        /// </summary>
        /// <param name="namespaceName">The namespace whose values to delete.</param>
        /// <param name="valueNames">The unique identifiers of the values to delete.</param>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        void DeleteValues(string namespaceName, IEnumerable<string> valueNames);

        /// <summary>
        /// Gets all stored functions from a namespace.
        /// </summary>
        /// <param name="namespaceName">The namespace to get all functions of.</param>
        /// <returns>A dictionary containing the all the stored functions in the namespace by their unique identifiers.</returns>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        IReadOnlyDictionary<string, Function> GetAllFunctions(string namespaceName);

        /// <summary>
        /// Adds or updates multiple functions.<br />
        /// If a function with the same unique identifier and namespace already exist, it will be overwritten
        /// and updated with the new data.
        /// </summary>
        /// <param name="namespaceName">The namespace whose functions to set.</param>
        /// <param name="functions">The functions to persists.</param>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        void SetFunctions(string namespaceName, IEnumerable<KeyValuePair<string, Function>> functions);

        /// <summary>
        /// Deletes multiple functions from a namespace using their unique identifiers.
        /// If a function with the same unique identifier exist in another namespaces, it will not be deleted.
        /// If a function with a specified unique identifier doesn't exist, it will be ignored.
        /// </summary>
        /// <param name="namespaceName">The namespace whose functions to delete.</param>
        /// <param name="functionNames">The unique identifiers of the functions to delete.</param>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        void DeleteFunctions(string namespaceName, IEnumerable<string> functionNames);

        /// <summary>
        /// Sets that all values and functions defined in another namespace be accessible from this one by including their
        /// namespace in the identifier. Values declared in this namespace have priority over identically names ones from a
        /// namespace whose are being imported.<br />
        /// For example, if a namespace have a value named <c>pi</c> defined in it, it can be accessed in any other
        /// namespace if the first one is imported as <c>math</c>, by using the name <c>math::pi</c>.
        /// </summary>
        /// <param name="namespaceName">The namespace whose values and functions to import to.</param>
        /// <param name="namespaceToImportName">The name of the namespace whose values and functions to import.</param>
        void AddImportedNamespace(string namespaceName, string namespaceToImportName);

        /// <summary>
        /// Gets the namespaces whose values and functions are imported to a namespace via
        /// <see cref="IDataProvider.AddImportedNamespace" />.
        /// </summary>
        /// <param name="namespaceName">The namespace whose imported namespaces to return.</param>
        /// <returns>
        /// A list with the names of the namespaces whose values and functions are imported to the one specified by
        /// <paramref name="namespaceName" />.
        /// </returns>
        /// <exception cref="KeyNotFoundException">When no such namespace exists.</exception>
        IReadOnlyCollection<string> GetAllImportedNamespaces(string namespaceName);
    }
}
