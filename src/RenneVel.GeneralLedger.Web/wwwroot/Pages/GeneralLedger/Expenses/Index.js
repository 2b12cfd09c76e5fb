// Lists the expenses, filtered by date and category.
$(async function () {
    var $body = $('#expensesBody');

    function load() {
        gl.run(gl.api('GET', '/expenses' + gl.query('#expenseFilter')), function (expenses) {
            $body.empty();
            expenses.forEach(function (e) {
                var $edit = $body.data('can-edit') === 'True' ? $('<a class="btn btn-sm btn-outline-primary">Edit</a>').attr('href', '/GeneralLedger/Expenses/Edit?Id=' + e.id) : '';
                $body.append($('<tr>').append($('<td>').text(gl.date(e.date)), $('<td>').text(e.categoryName || ''),
                    $('<td class="text-end">').text(gl.money(e.amount)), $('<td>').text(e.note || ''), $('<td>').append($edit)));
            });
        });
    }

    var $categories = $('#CategoryId').append('<option value=""></option>');
    (await gl.api('GET', '/expense-categories')).forEach(function (c) { $categories.append($('<option>').val(c.id).text(c.name)); });
    $('#expenseFilter').on('submit', function (e) { e.preventDefault(); load(); });
    load();
});
