// Lists the expense categories; New and Edit open the Create and Edit modals.
$(function () {
    var $body = $('#expenseCategoriesBody');

    async function load() {
        var accounts = {};
        (await gl.api('GET', '/accounts')).items.forEach(function (a) { accounts[a.id] = a.code + ' ' + a.name; });
        var categories = await gl.api('GET', '/expense-categories');
        $body.empty();
        categories.forEach(function (c) {
            var $edit = $body.data('can-edit') === 'True' ? $('<button type="button" class="btn btn-sm btn-outline-primary category-edit">Edit</button>').data('id', c.id) : '';
            $body.append($('<tr>').append($('<td>').text(c.name), $('<td>').text(accounts[c.accountId] || ''), $('<td>').append($edit)));
        });
    }

    $('#btnNewCategory').on('click', function () { gl.openModal('/GeneralLedger/ExpenseCategories/Create'); });
    $body.on('click', '.category-edit', function () { gl.openModal('/GeneralLedger/ExpenseCategories/Edit?Id=' + $(this).data('id')); });
    $(document).on('gl:saved', load);
    load();
});
