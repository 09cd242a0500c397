// Shared page helpers: DataTables grids fed by server-side actions, forms and partial views opened in a
// dialog, forms posted by ajax, and the JSON answer of an action shown to the user.
function answerOf(data) {
    if (data === null || typeof data !== "object") return { ok: true, text: String(data) };
    var pick = function (keys, type) { for (var i = 0; i < keys.length; i++) if (data[keys[i]] !== undefined && (!type || typeof data[keys[i]] === type)) return data[keys[i]]; };
    var ok = pick(["success", "Success", "estatus", "status", "isValid", "IsValid", "IsSuccess", "result", "Result", "ok", "response"], "boolean");
    var text = pick(["message", "Message", "mensaje", "msg", "responseText", "response", "ResultSet", "error", "errors", "Errors"]);
    // A success that carries no text is said as one.
    if (text === undefined && ok === true) text = "Guardado correctamente.";
    return { ok: ok !== false, text: text === undefined ? JSON.stringify(data) : (Array.isArray(text) ? text.join(" ") : String(text)) };
}

function showAnswer(data) {
    var answer = answerOf(data);
    $("#answer").text(answer.text).attr("class", answer.ok ? "ok" : "error").show();
    return answer.ok;
}

function token() {
    return $("input[name=__RequestVerificationToken]").first().val();
}

// The day of a JSON date ("2026-12-13T10:00:00" -> "2026-12-13"), for grid columns.
function day(d) { return d ? d.substring(0, 10) : ""; }

function reloadTables() {
    $.fn.dataTable.tables({ api: true }).ajax.reload(null, false);
}

function serverTable(selector, url, columns, extra, actions) {
    if (actions) {
        columns = columns.concat([{
            data: null, orderable: false, title: "", render: function (d, t, row) {
                return actions.map(function (a) {
                    var target = typeof a.url === "function" ? a.url(row) : a.url + row[a.key || Object.keys(row)[0]];
                    return a.link ? '<a href="' + target + '">' + a.text + "</a>"
                        : '<button type="button" data-' + (a.post ? "post" : "modal") + '="' + target + '">' + a.text + "</button>";
                }).join(" ");
            }
        }]);
    }
    return $(selector).DataTable({
        serverSide: true,
        processing: true,
        ajax: { url: url, type: "GET", data: function (d) { return $.extend(d, extra ? extra() : {}); } },
        columns: columns
    });
}

function openModal(url) {
    $.get(url).done(function (html) {
        if (typeof html === "object") return showAnswer(html);
        $("#modal-body").html(html);
        $("#modal").show();
    }).fail(function (x) { showAnswer({ success: false, message: x.status + " " + x.statusText }); });
}

function postAction(url, data) {
    return $.post(url, $.extend({ __RequestVerificationToken: token() }, data || {}))
        .done(function (d) {
            // A page marked data-refresh shows the order's new state once the action worked.
            if (showAnswer(d) && $("[data-refresh]").length) setTimeout(function () { location.reload(); }, 1200);
            reloadTables();
        })
        .fail(function (x) { showAnswer({ success: false, message: x.status + " " + x.statusText }); });
}

$(document).on("click", "[data-modal]", function () { openModal($(this).data("modal")); });
$(document).on("click", "[data-post]", function () { if (confirm("¿Continuar?")) postAction($(this).data("post")); });
$(document).on("click", "#modal-close", function () { $("#modal").hide(); });
// A cell edited in place: asks for the new value and posts {pk, name, value} to the data-edit action.
$(document).on("click", "[data-edit]", function () {
    var cell = $(this), value = prompt("Nuevo valor:", cell.text());
    if (value !== null) postAction(cell.data("edit"), { pk: cell.data("pk"), name: cell.data("name"), value: value });
});
function editable(url, name) {
    return function (d, t, row) { return '<button type="button" class="cell" data-edit="' + url + '" data-pk="' + row[Object.keys(row)[0]] + '" data-name="' + name + '">' + (d === null ? "" : d) + "</button>"; };
}
$(document).on("submit", "form.ajax", function (e) {
    e.preventDefault();
    var form = this;
    $.ajax({ url: form.action, type: "POST", data: new FormData(form), processData: false, contentType: false })
        .done(function (d) {
            if (typeof d !== "object") { $("#modal-body").html(d); return; }
            if (showAnswer(d)) { if (!$(form).hasClass("keep")) $("#modal").hide(); reloadTables(); $(form).trigger("saved", [d]); }
        })
        .fail(function (x) { showAnswer({ success: false, message: x.status + " " + x.statusText }); });
});

// Keeps a sales order form's TotalRes at the order's total after its discounts, as the order page shows
// it: each line of the #lines grid less its own discount, then less the client's discount (the percent
// its choice shows) when that discount is checked.
function keepOrderTotal(listUrl, orderId) {
    var update = function () {
        $.get(listUrl, { orderIn_Id: orderId, draw: 1, start: 0, length: 100000, "search[value]": "" }, function (d) {
            var total = d.data.reduce(function (sum, line) { return sum + line.total * (100 - line.discount) / 100; }, 0);
            var client = /([\d.]+)%\s*Descuento/.exec($("#Cliente_Id option:selected").text());
            if (client && $("input[name=IsDiscountCliente]").is(":checked")) total -= total * client[1] / 100;
            $("input[name=TotalRes]").val(total.toFixed(2));
            $("#order-total").text(total.toFixed(2));
        });
    };
    $("#lines").on("draw.dt", update);
    $("#Cliente_Id, input[name=IsDiscountCliente]").on("change", update);
}
