/*
 * Manages the prefix records in the database: it creates, reads, updates and deletes them, can
 * import rows from an uploaded spreadsheet, and searches prefixes by their name. All members use
 * one database context that the constructor creates and Dispose releases. The search methods start
 * from GetList and add a case-insensitive Contains filter to the same deferred query. The totals
 * view comes from a stored procedure rather than from LINQ. Results are not read until they are
 * enumerated, so callers must finish enumerating before disposing this object.
 */
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
	public class Prefix_Framework : IDisposable
	{
		/// <summary>
		/// This context is shared by all queries and saves. IQueryable results returned from this
		/// class depend on it staying open.
		/// </summary>
		private readonly ServerDbContext _context;
		private readonly GenericExcelDataReader _excelData;
		private bool dispose = false;

		public Prefix_Framework()
		{
			_context = new ServerDbContext();
			_excelData = new GenericExcelDataReader();
		}

		/// <summary>
		/// The import reads the Nombre, Descripcion and Activo columns. A failure comes back as
		/// Success false with the exception attached, not as a thrown exception.
		/// </summary>
		public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
		{
			string fullFilePath = string.Empty;

			try
			{
				fullFilePath = _excelData.SaveFile(postedFileBase);

				// No file was saved, so there is nothing to delete before returning.
				if (string.IsNullOrEmpty(fullFilePath))
					return new JsonResponse() { Success = false, Message = "Error al procesar el archivo." };

				var dataTable = _excelData.ExcelToDataTable(fullFilePath);

				// An empty Activo cell gives Enable true. Other values go to Convert.ToBoolean, so
				// text such as "x" throws and lands in the catch below.
				var manufacturers = dataTable.Select(dataRow => new Prefix()
				{
					Name = Convert.ToString(dataRow["Nombre"]),
					Description = Convert.ToString(dataRow["Descripcion"]),
					Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"]),
				}).ToList();

				if (manufacturers.Count <= 0 || manufacturers == null)
				{
					_excelData.DeleteFile(fullFilePath);
					return new JsonResponse() { Success = false, Message = "El archivo no contiene información." };
				}

				// One SaveChangesAsync call after AddRange inserts all parsed rows together.
				_context.Prefix.AddRange(manufacturers);

				await _context.SaveChangesAsync();

				_excelData.DeleteFile(fullFilePath);
				return new JsonResponse() { Success = true, Message = "Carga completada correctamente." };
			}
			catch (Exception exception)
			{
				// Every exit after a successful SaveFile removes the temporary file, including
				// this one.
				_excelData.DeleteFile(fullFilePath);
				return new JsonResponse() { Success = false, Exception = exception, Message = exception.Message };
			}
		}

		/// <summary>
		/// Obtiene un DataTable de prefijos.
		/// </summary>
		public async Task<IEnumerable<Basic_DataTable>> GetListPrefixDataTable()
		{
			return await Task.Run(() => _context.Prefix
				.Select(prefix => new Basic_DataTable()
				{
					Id = prefix.Id,
					Name = prefix.Name,
					Description = prefix.Description,
					Register = prefix.SystemFields.CreationDate,
					LastUpdate = prefix.SystemFields.ModificationDate,
					Enable = prefix.Enable,
				}));
		}

		/// <summary>
		/// Obtiene la vista total de productos por prefijos.
		/// </summary>
		public async Task<IEnumerable<TotalProductsByPrefix>> TotalProductsByPrefix()
		{
			// The stored procedure's result columns are mapped onto TotalProductsByPrefix by name.
			// The raw query runs when the result is enumerated, not inside Task.Run.
			return await Task.Run(() => _context.Database.SqlQuery<TotalProductsByPrefix>("EXEC GetPrefixProductTotal").AsQueryable());
		}

		/// <summary>
		/// Obtiene un listado de la entidad Prefix.
		/// </summary>
		public async Task<IQueryable<Prefix>> GetList()
		{
			return await Task.Run(() => _context.Prefix.Select(prefix => prefix));
		}

		/// <summary>
		/// Realiza la busqueda de de un listado de prefijos apartir palabras en su codigo SKU.
		/// </summary>
		public async Task<IQueryable<Prefix>> GetListByPrefix(string code)
		{
			var prefixList = await GetList();
			if (string.IsNullOrEmpty(code)) return prefixList;
			// A null or empty code returns every prefix. Otherwise both sides are lowercased, so
			// "ab" matches the names "ABC" and "xAb".
			return prefixList.Where(prefix => prefix.Name.ToLower().Contains(code.ToLower()));
		}

		/// <summary>
		/// Realiza la busqueda de un listado de prefijos apartir de la SKU de un producto.
		/// </summary>
		public async Task<IEnumerable<Prefix>> GetListBySerie(string code)
		{
			var prefixList = await GetList();
			if (string.IsNullOrEmpty(code)) return prefixList;
			// Only the first three characters of the code are used. For example, "ABC1234"
			// searches with "ABC", while "AB" is used whole because it has three characters or
			// fewer.
			var serie = code.Length > 3 ? code.Substring(0, 3) : code;
			return prefixList.Where(prefix => prefix.Name.ToLower().Contains(serie.ToLower()));
		}

		/// <summary>	
		/// Agrega un nuevo prefijo.
		/// </summary>
		public async Task Create(Prefix prefix)
		{
			_context.Prefix.Add(prefix);
			await _context.SaveChangesAsync();
		}

		/// <summary>
		/// Obtiene un registro de la entidad Prefix.
		/// </summary>
		public async Task<Prefix> Details(int id)
		{
			return await _context.Prefix.Where(prefix => prefix.Id == id).FirstOrDefaultAsync();
		}

		/// <summary>
		/// Actualiza un registro existente.
		/// </summary>
		public async Task Edit(Prefix prefix)
		{
			_context.Entry(prefix).State = EntityState.Modified;
			await _context.SaveChangesAsync();
		}

		/// <summary>
		/// Elimina un registro existente.
		/// </summary>
		public async Task Delete(int id)
		{
			Prefix prefix = await Details(id);
			_context.Prefix.Remove(prefix);
			await _context.SaveChangesAsync();
		}

		/// <summary>
		/// Setting the flag after the check lets repeated Dispose calls, or a later finalizer run,
		/// skip disposing the context again.
		/// </summary>
		protected virtual void Dispose(bool disposed)
		{
			if (!dispose)
			{
				if (disposed)
				{
					_context.Dispose();
				}
			}
			dispose = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer runs only if Dispose was never called, because Dispose suppresses
		/// finalization.
		/// </summary>
		~Prefix_Framework()
		{
			Dispose(false);
		}
	}
}
