// Shared page helpers: a DataTables grid fed by a server-side action.
function serverTable(selector, url, columns, extra) {
    return $(selector).DataTable({
        serverSide: true,
        processing: true,
        ajax: { url: url, type: "GET", data: function (d) { return $.extend(d, extra ? extra() : {}); } },
        columns: columns
    });
}
